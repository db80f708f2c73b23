/*
 * Command carrying weaponId, serialized with that exact field name as its key.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class CarsModule_SetActiveWeapon
	{
		public string weaponId;
	}
}
