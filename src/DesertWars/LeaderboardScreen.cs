namespace DesertWars
{
	/// <summary>
	/// The main menu's name for the leaderboard screen.
	/// </summary>
	public class LeaderboardScreen : DesertWarsLeaderboard
	{
	}
}
