/*
 * A weapon id and its upgrade id, serialized under their member names.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class WeaponState
	{
		public string WeaponId;
		public string UpgradeId;
	}
}
