using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The leaderboard screen (opened from the stats bar, hidden before a battle); nothing in the game sets it up.
	/// </summary>
	public class DesertWarsLeaderboard : MonoBehaviour
	{
	}
}
