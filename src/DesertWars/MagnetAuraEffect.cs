using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The magnet car's aura, with a pull effect shown while a pickup is being drawn in.
	/// </summary>
	public class MagnetAuraEffect : AuraEffect
	{
		[SerializeField] private GameObject _pull;

		public void SetPickableIsNear(bool isNear)
		{
			_pull.SetActive(isNear);
		}
	}
}
