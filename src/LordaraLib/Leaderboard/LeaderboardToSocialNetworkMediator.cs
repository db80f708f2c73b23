using UnityEngine;

namespace LordaraLib.Leaderboard
{
	/// <summary>
	/// Passes the player's leaderboard results on to a social network; the game's subclass names the network.
	/// </summary>
	public abstract class LeaderboardToSocialNetworkMediator : MonoBehaviour
	{
	}
}
