using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The defeat banner at the end of a lost match; the battle waits for its animation to end, so each showing
	/// plays it from the start.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class DefeatScreen : MonoBehaviour
	{
		private void OnEnable()
		{
			GetComponent<Animator>().Play("Defeat", 0, 0f);
		}
	}
}
