using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The player's weapons: those unlocked (with cards: the first level's TokenPrice), each with its installed upgrade.</summary>
	public class WeaponsModule : SharedLogicModule<WeaponsModuleState>
	{
		public readonly ModuleEvent OnWeaponsChanged = new ModuleEvent();

		public WeaponsModule()
		{
			RegisterCommand<S.WeaponsModule_UnlockWeapon>(c => UnlockWeapon(c.weaponId));
		}

		public WeaponDef GetDefById(string weaponId)
		{
			return Defs.WeaponDefDict[weaponId];
		}

		public bool IsWeaponUnlocked(string weaponId)
		{
			return GetWeapon(weaponId) != null;
		}

		/// <summary>The installed upgrade; null for a locked weapon.</summary>
		public WeaponUpgradeDef GetUpgrade(string weaponId)
		{
			var weapon = GetWeapon(weaponId);
			return weapon != null ? Defs.WeaponUpgradeDefDict[weapon.UpgradeId] : null;
		}

		public WeaponUpgradeDef GetFirstUpgrade(string weaponId)
		{
			return Levels(weaponId).FirstOrDefault();
		}

		/// <summary>The next level (for a locked weapon the first, whose TokenPrice unlocks it), or the last when all are in.</summary>
		public WeaponUpgradeDef GetNextOrLastUpgrade(string weaponId)
		{
			return UpgradeLevels.NextOrLast(Levels(weaponId), GetUpgrade(weaponId));
		}

		public bool IsLastUpgradeInstalled(string weaponId)
		{
			return UpgradeLevels.IsLast(Levels(weaponId), GetUpgrade(weaponId));
		}

		/// <summary>Whether the cards of an unlocked weapon pay for its next level.</summary>
		public bool HasWeaponReadyForUpgrade()
		{
			var money = GetModule<MoneyModule>();
			return State.Weapons.Any(w => !IsLastUpgradeInstalled(w.WeaponId) && money.Tokens(w.WeaponId) >= GetNextOrLastUpgrade(w.WeaponId).TokenPrice);
		}

		/// <summary>The locked weapons whose cards pay for unlocking them.</summary>
		public string[] HasWeaponReadyForUnlock()
		{
			var money = GetModule<MoneyModule>();
			return Defs.WeaponDefs
				.Where(d => !IsWeaponUnlocked(d.Id) && GetFirstUpgrade(d.Id) != null && money.Tokens(d.Id) >= GetFirstUpgrade(d.Id).TokenPrice)
				.Select(d => d.Id)
				.ToArray();
		}

		/// <summary>Puts a finished upgrade on its weapon (UpgradesModule).</summary>
		public void InstallUpgrade(WeaponUpgradeDef upgrade)
		{
			GetWeapon(upgrade.ItemId).UpgradeId = upgrade.Id;
			OnWeaponsChanged.Invoke();
		}

		protected override void MakeDefaultState()
		{
			var weaponId = Defs.StartState.WeaponId;
			State.Weapons.Add(new WeaponState { WeaponId = weaponId, UpgradeId = GetFirstUpgrade(weaponId).Id });
		}

		private void UnlockWeapon(string weaponId)
		{
			var first = GetFirstUpgrade(weaponId);
			var money = GetModule<MoneyModule>();
			if (first == null || IsWeaponUnlocked(weaponId) || money.Tokens(weaponId) < first.TokenPrice)
				return;

			money.AddTokens(weaponId, -first.TokenPrice);
			State.Weapons.Add(new WeaponState { WeaponId = weaponId, UpgradeId = first.Id });
			GetModule<ExperienceModule>().AddExperience(first.ExpGain);
			OnWeaponsChanged.Invoke();
		}

		private WeaponState GetWeapon(string weaponId)
		{
			return State.Weapons.Find(w => w.WeaponId == weaponId);
		}

		private List<WeaponUpgradeDef> Levels(string weaponId)
		{
			return UpgradeLevels.Of(Defs.WeaponUpgradeDefs, weaponId);
		}
	}
}
