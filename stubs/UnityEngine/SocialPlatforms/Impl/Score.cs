// Stand-in for UnityEngine.SocialPlatforms.Impl.Score (Unity engine): a leaderboard score (nothing here calls its members).
namespace UnityEngine.SocialPlatforms.Impl
{
	public class Score
	{
	}
}
