using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The chip screen the garage opens; nothing in the game sets it up.
	/// </summary>
	public class ChipPicker : MonoBehaviour
	{
	}
}
