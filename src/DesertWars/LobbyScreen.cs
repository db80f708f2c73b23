using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The lobby dialog the play button opens; nothing in the game sets it up.
	/// </summary>
	public class LobbyScreen : MonoBehaviour
	{
	}
}
