// Stand-in for UnityEngine.SocialPlatforms.UserScope (Unity engine): whose scores a leaderboard shows.
namespace UnityEngine.SocialPlatforms
{
	public enum UserScope { Global, FriendsOnly }
}
