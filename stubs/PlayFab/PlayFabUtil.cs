// Stand-in for PlayFabInternal.PlayFabUtil (PlayFab SDK); the files only import the namespace.
namespace PlayFabInternal
{
	public static class PlayFabUtil
	{
	}
}
