/*
 * Four id strings: a car, its upgrade, its main weapon and that weapon's upgrade. MessagePack keys
 * them by name.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class CarState
	{
		public string CarId;
		public string UpgradeId;
		public string MainWeaponId;
		public string MainWeaponUpgradeId;
	}
}
