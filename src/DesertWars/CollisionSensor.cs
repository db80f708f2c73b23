using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// A trigger volume on one side of the car, triggered while anything is inside it.
	/// </summary>
	public class CollisionSensor : MonoBehaviour
	{
		private int _contacts;

		public bool IsTriggered => _contacts > 0;

		private void OnTriggerEnter(Collider other)
		{
			_contacts++;
		}

		private void OnTriggerExit(Collider other)
		{
			_contacts = Mathf.Max(0, _contacts - 1);
		}
	}
}
