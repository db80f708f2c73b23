using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The ring drawn around a car whose ability works within a radius.
	/// </summary>
	public class AuraEffect : MonoBehaviour
	{
		[SerializeField] private GameObject _aura;

		public void SetAuraEnabled(bool enabled)
		{
			_aura.SetActive(enabled);
		}

		/// <summary>
		/// Scales the ring (one unit across) to the radius.
		/// </summary>
		public void SetAuraRadius(float radius)
		{
			_aura.transform.localScale = new Vector3(radius * 2f, 1f, radius * 2f);
		}
	}
}
