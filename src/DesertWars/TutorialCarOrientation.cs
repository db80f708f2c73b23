using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Turns the car it is added to in place until it heads TargetAngle degrees (about the vertical), then
	/// removes itself.
	/// </summary>
	public class TutorialCarOrientation : MonoBehaviour
	{
		const float TurnSpeed = 90f;

		public float TargetAngle;

		private void FixedUpdate()
		{
			var euler = transform.eulerAngles;
			float left = Mathf.Repeat(TargetAngle - euler.y + 180f, 360f) - 180f;
			float step = TurnSpeed * Time.deltaTime;
			transform.rotation = Quaternion.Euler(euler.x, euler.y + Mathf.Clamp(left, -step, step), euler.z);
			if (Mathf.Abs(left) <= step)
				Destroy(this);
		}
	}
}
