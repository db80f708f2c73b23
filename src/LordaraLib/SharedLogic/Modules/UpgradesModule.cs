using System;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Upgrades of cars and weapons, one at a time: buying the next level spends its cards (TokenPrice) and soft
	/// money (IngamePrice) and starts a timer of its Duration; a finished one is installed by UseReadyUpgrade,
	/// or at once by paying hard money for the time left.
	/// </summary>
	public class UpgradesModule : SharedLogicModule<UpgradesModuleState>
	{
		/// <summary>Hard money per started minute left, to finish an upgrade now.</summary>
		private const int HardPerMinute = 1;

		public readonly ModuleEvent<UpgradeInfo> OnUpgradeStarted = new ModuleEvent<UpgradeInfo>();
		public readonly ModuleEvent<UpgradeInfo> OnUpgradeFinished = new ModuleEvent<UpgradeInfo>();
		/// <summary>An upgrade was bought while another runs; carries the one bought.</summary>
		public readonly ModuleEvent<UpgradeInfo> OnUpgradeConflict = new ModuleEvent<UpgradeInfo>();

		public UpgradesModule()
		{
			RegisterCommand<S.UpgradesModule_BuyUpgrade>(c => BuyUpgrade(c.upgradeDefId));
			RegisterCommand<S.UpgradesModule_SpeedUpUpgrade>(c => SpeedUpUpgrade());
			RegisterCommand<S.UpgradesModule_UseReadyUpgrade>(c => UseReadyUpgrade());
		}

		public UpgradeInfo? CurrentUpgrade
		{
			get
			{
				var def = FindDef(State.UpgradeId);
				return def != null ? new UpgradeInfo(def) : (UpgradeInfo?)null;
			}
		}

		/// <summary>The time left of the running upgrade; negative once it is done, zero when none runs.</summary>
		public TimeSpan RemainUpgradeTime(DateTime now)
		{
			return CurrentUpgrade.HasValue ? State.FinishTime - now : TimeSpan.Zero;
		}

		public bool IsUpgradeCompleted(DateTime now)
		{
			return CurrentUpgrade.HasValue && now >= State.FinishTime;
		}

		/// <summary>The hard money that finishes the running upgrade now.</summary>
		public int GetPriceForReducingByMoney(DateTime now)
		{
			var left = RemainUpgradeTime(now);
			return left.Ticks > 0 ? (int)Math.Ceiling(left.TotalMinutes) * HardPerMinute : 0;
		}

		/// <summary>Buys the item's next level; the def must be that level.</summary>
		private void BuyUpgrade(string upgradeDefId)
		{
			var def = FindDef(upgradeDefId);
			if (def == null)
				return;
			if (CurrentUpgrade.HasValue)
			{
				OnUpgradeConflict.Invoke(new UpgradeInfo(def));
				return;
			}

			var money = GetModule<MoneyModule>();
			if (!IsNextLevel(def) || money.Tokens(def.ItemId) < def.TokenPrice)
				return;
			if (!money.TrySpend(def.ItemId, MoneyType.Soft, def.IngamePrice))
				return;

			// Running before the cards go, so that the redraw on the token change shows it running.
			State.UpgradeId = def.Id;
			State.FinishTime = CommandTime.AddSeconds(def.Duration);
			money.AddTokens(def.ItemId, -def.TokenPrice);
			OnUpgradeStarted.Invoke(new UpgradeInfo(def));
		}

		private void SpeedUpUpgrade()
		{
			var current = CurrentUpgrade;
			if (!current.HasValue || IsUpgradeCompleted(CommandTime))
				return;
			if (!GetModule<MoneyModule>().TrySpend(current.Value.Def.ItemId, MoneyType.Hard, GetPriceForReducingByMoney(CommandTime)))
				return;

			State.FinishTime = CommandTime;
			Finish(current.Value);
		}

		private void UseReadyUpgrade()
		{
			if (IsUpgradeCompleted(CommandTime))
				Finish(CurrentUpgrade.Value);
		}

		/// <summary>Installs the upgrade, gives its ExpGain and raises OnUpgradeFinished.</summary>
		private void Finish(UpgradeInfo upgrade)
		{
			var carUpgrade = upgrade.Def as CarUpgradeDef;
			if (carUpgrade != null)
				GetModule<CarsModule>().InstallUpgrade(carUpgrade);
			else
				GetModule<WeaponsModule>().InstallUpgrade((WeaponUpgradeDef)upgrade.Def);

			State.UpgradeId = null;
			GetModule<ExperienceModule>().AddExperience(upgrade.Def.ExpGain);
			OnUpgradeFinished.Invoke(upgrade);
		}

		private bool IsNextLevel(UpgradeDef def)
		{
			if (def is CarUpgradeDef)
			{
				var cars = GetModule<CarsModule>();
				return cars.IsCarUnlocked(def.ItemId) && !cars.IsLastUpgradeInstalled(def.ItemId) && cars.GetNextOrLastUpgrade(def.ItemId).Id == def.Id;
			}
			var weapons = GetModule<WeaponsModule>();
			return weapons.IsWeaponUnlocked(def.ItemId) && !weapons.IsLastUpgradeInstalled(def.ItemId) && weapons.GetNextOrLastUpgrade(def.ItemId).Id == def.Id;
		}

		private UpgradeDef FindDef(string upgradeDefId)
		{
			if (string.IsNullOrEmpty(upgradeDefId))
				return null;
			CarUpgradeDef car;
			if (Defs.CarUpgradeDefDict.TryGetValue(upgradeDefId, out car))
				return car;
			WeaponUpgradeDef weapon;
			return Defs.WeaponUpgradeDefDict.TryGetValue(upgradeDefId, out weapon) ? weapon : null;
		}
	}
}
