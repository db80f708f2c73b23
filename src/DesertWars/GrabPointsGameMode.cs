using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The grab-points game mode. The HUD asks for it; nothing registers it, so it resolves to nothing.
	/// </summary>
	public class GrabPointsGameMode : MonoBehaviour
	{
	}
}
