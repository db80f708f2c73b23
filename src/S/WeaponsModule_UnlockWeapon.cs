/*
 * Carries one string, weaponId, as a MessagePack map keyed by name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class WeaponsModule_UnlockWeapon
	{
		public string weaponId;
	}
}
