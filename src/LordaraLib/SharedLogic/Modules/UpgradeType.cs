/*
 * CarUpgrade equals Car (0) and WeaponUpgrade equals Weapon (1), so each pair is a single value.
 */
namespace LordaraLib.SharedLogic.Modules
{
	public enum UpgradeType
	{
		Car,
		Weapon,
		CarUpgrade = Car,
		WeaponUpgrade = Weapon
	}
}
