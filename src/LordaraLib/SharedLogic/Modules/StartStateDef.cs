using System;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A new player's state: the car and weapon unlocked and equipped at their first level, and the money.
	/// </summary>
	[Serializable]
	public class StartStateDef
	{
		public string CarId;
		public string WeaponId;
		public int Ingame;
		public int Real;
		public int ChestCoins;
	}
}
