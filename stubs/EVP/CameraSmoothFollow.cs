// Stand-in for EVP.CameraSmoothFollow (EVP): the follow mode's settings. The camera sits behind and above the
// target, facing the secondary target when there is one; the damping and the secondary mode are kept.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class CameraSmoothFollow
	{
		public enum SecondaryTargetMode { FastAndWide, SlowAndNarrow }

		public Transform secondaryTarget;
		public SecondaryTargetMode secondaryTargetMode;
		public float returnDamping;

		const float Distance = 10f, Height = 5f, ViewHeight = 1.5f;

		internal void Place(Transform camera, Transform target)
		{
			Vector3 forward = secondaryTarget != null ? secondaryTarget.position - target.position : target.forward;
			forward.y = 0f;
			if (forward.sqrMagnitude < 1e-6f) forward = Vector3.forward;
			camera.position = target.position - forward.normalized * Distance + Vector3.up * Height;
			camera.rotation = Quaternion.LookRotation(target.position + Vector3.up * ViewHeight - camera.position);
		}
	}
}
