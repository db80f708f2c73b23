// Stand-in for EVP.VehicleCameraController (EVP): the camera rig that follows its target. SmoothFollow places it
// behind the target; MouseOrbit (no mouse drags here) and LookAt keep it where it is, turned toward the target.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode { SmoothFollow, MouseOrbit, LookAt }

		public Transform target;
		public Mode mode = Mode.SmoothFollow;
		public CameraSmoothFollow smoothFollow = new CameraSmoothFollow();

		void LateUpdate() { Follow(); }

		/// Puts the camera where its mode wants it now.
		public void ResetCamera() { Follow(); }

		void Follow()
		{
			if (target == null) return;
			if (mode == Mode.SmoothFollow) smoothFollow.Place(transform, target);
			else if (target.position != transform.position) transform.rotation = Quaternion.LookRotation(target.position - transform.position);
		}
	}
}
