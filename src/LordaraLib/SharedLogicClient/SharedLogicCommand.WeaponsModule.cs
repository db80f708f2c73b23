/*
 * Sends the id of the weapon to unlock as S.WeaponsModule_UnlockWeapon through
 * CommandProcessor.Process, ignoring the result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class WeaponsModule
		{
			public static void UnlockWeapon(string weaponId)
			{
				CommandProcessor.Process<object, S.WeaponsModule_UnlockWeapon>(new S.WeaponsModule_UnlockWeapon { weaponId = weaponId });
			}
		}
	}
}
