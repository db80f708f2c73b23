using System.Collections.Generic;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// The marker over an enemy car, spawned for it by the car's Widget3dSpawner; it is listed under that car
	/// while it exists.
	/// </summary>
	public class TargetMarker : MonoBehaviour
	{
		public static Dictionary<CarScript, TargetMarker> TargetMarkers = new Dictionary<CarScript, TargetMarker>();

		[SerializeField] private GameObject _marker;
		[SerializeField] private GameObject _locked;
		[SerializeField] private Image _lockAmount;

		private CarScript _car;

		private void Start()
		{
			var align = GetComponent<AlignToWorldObject>();
			_car = align != null && align.Target != null ? align.Target.GetComponentInParent<CarScript>() : null;
			if (_car != null)
				TargetMarkers[_car] = this;
		}

		private void OnDestroy()
		{
			TargetMarker marker;
			if (_car != null && TargetMarkers.TryGetValue(_car, out marker) && marker == this)
				TargetMarkers.Remove(_car);
		}

		public void SetVisible(bool visible)
		{
			_marker.SetActive(visible);
		}

		public void SetLocked(bool locked)
		{
			_locked.SetActive(locked);
		}

		public void SetLockAmount(float amount)
		{
			_lockAmount.fillAmount = amount;
		}
	}
}
