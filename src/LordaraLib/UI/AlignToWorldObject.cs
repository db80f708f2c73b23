using UnityEngine;

namespace LordaraLib.UI
{
	/// <summary>
	/// Keeps this UI element over Target's place on the screen, as the main camera sees it.
	/// </summary>
	public class AlignToWorldObject : MonoBehaviour
	{
		public Transform Target;

		private void LateUpdate()
		{
			var camera = Camera.main;
			if (!Target || camera == null)
				return;
			var screenPoint = camera.WorldToScreenPoint(Target.position);
			transform.position = new Vector3(screenPoint.x, screenPoint.y, transform.position.z);
		}
	}
}
