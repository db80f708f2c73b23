// Stand-in for Facebook.MiniJSON.Json (Facebook SDK); the files only import the namespace.
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
