using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The see-through look an invisible car has for its own team.
	/// </summary>
	public class CarInvisibilityEffect : MonoBehaviour
	{
		[SerializeField] private GameObject _effect;

		public void SetActive(bool active)
		{
			_effect.SetActive(active);
		}

		public void Disable()
		{
			_effect.SetActive(false);
		}
	}
}
