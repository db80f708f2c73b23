// Stand-in for EVP.Wheel (EVP): one wheel of the vehicle controller: its collider and its visible transform.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public Transform wheelTransform;
	}
}
