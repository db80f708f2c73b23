using System;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The collision effect used by one car type.
	/// </summary>
	[Serializable]
	public class CarCollisionEffectPair
	{
		public CarType CarType;
		public Transform Effect;
	}
}
