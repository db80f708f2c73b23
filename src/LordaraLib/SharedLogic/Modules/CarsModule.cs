using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The player's cars: those unlocked (with cards: the first level's TokenPrice), each with its installed
	/// upgrade and main weapon, and the equipped one.
	/// </summary>
	public class CarsModule : SharedLogicModule<CarsModuleState>
	{
		public readonly ModuleEvent<string> OnCarChanged = new ModuleEvent<string>();
		public readonly ModuleEvent OnUnlock = new ModuleEvent();
		public readonly ModuleEvent<string> OnWeaponChanged = new ModuleEvent<string>();

		public CarsModule()
		{
			RegisterCommand<S.CarsModule_SetActiveCar>(c => SetActiveCar(c.carId));
			RegisterCommand<S.CarsModule_UnlockCar>(c => UnlockCar(c.carId));
			RegisterCommand<S.CarsModule_SetActiveWeapon>(c => SetActiveWeapon(c.weaponId));
		}

		public string ActiveCarId
		{
			get { return State.ActiveCarId; }
		}

		/// <summary>A copy of the equipped car with its weapon and both installed upgrades.</summary>
		public CarState ActiveCarClone
		{
			get
			{
				var car = GetCar(State.ActiveCarId);
				var weaponUpgrade = GetModule<WeaponsModule>().GetUpgrade(car.MainWeaponId);
				return new CarState
				{
					CarId = car.CarId,
					UpgradeId = car.UpgradeId,
					MainWeaponId = car.MainWeaponId,
					MainWeaponUpgradeId = weaponUpgrade != null ? weaponUpgrade.Id : ""
				};
			}
		}

		public CarUpgradeDef CurrentCarUpgrade
		{
			get { return GetUpgrade(State.ActiveCarId); }
		}

		public WeaponUpgradeDef CurrentWeaponUpgrade
		{
			get { return GetModule<WeaponsModule>().GetUpgrade(GetCar(State.ActiveCarId).MainWeaponId); }
		}

		public WeaponDef CurrentMainWeapon
		{
			get { return Defs.WeaponDefDict[GetCar(State.ActiveCarId).MainWeaponId]; }
		}

		public bool IsCarUnlocked(string carId)
		{
			return GetCar(carId) != null;
		}

		/// <summary>The installed upgrade; null for a locked car.</summary>
		public CarUpgradeDef GetUpgrade(string carId)
		{
			var car = GetCar(carId);
			return car != null ? Defs.CarUpgradeDefDict[car.UpgradeId] : null;
		}

		public CarUpgradeDef GetFirstUpgrade(string carId)
		{
			return Levels(carId).FirstOrDefault();
		}

		/// <summary>The next level (for a locked car the first, whose TokenPrice unlocks it), or the last when all are in.</summary>
		public CarUpgradeDef GetNextOrLastUpgrade(string carId)
		{
			return UpgradeLevels.NextOrLast(Levels(carId), GetUpgrade(carId));
		}

		public bool IsLastUpgradeInstalled(string carId)
		{
			return UpgradeLevels.IsLast(Levels(carId), GetUpgrade(carId));
		}

		/// <summary>Whether the cards of an unlocked car pay for its next level.</summary>
		public bool HasCarReadyForUpgrade()
		{
			var money = GetModule<MoneyModule>();
			return State.Cars.Any(c => !IsLastUpgradeInstalled(c.CarId) && money.Tokens(c.CarId) >= GetNextOrLastUpgrade(c.CarId).TokenPrice);
		}

		/// <summary>The locked cars in the game whose cards pay for unlocking them.</summary>
		public string[] HasCarReadyForUnlock()
		{
			var money = GetModule<MoneyModule>();
			return Defs.CarDefs
				.Where(d => d.IsInGame && !IsCarUnlocked(d.Id) && GetFirstUpgrade(d.Id) != null && money.Tokens(d.Id) >= GetFirstUpgrade(d.Id).TokenPrice)
				.Select(d => d.Id)
				.ToArray();
		}

		/// <summary>The car's main weapon; a locked car shows the equipped car's.</summary>
		public string GetMainWeaponIdbyCarId(string carId)
		{
			return (GetCar(carId) ?? GetCar(State.ActiveCarId)).MainWeaponId;
		}

		/// <summary>The highest power (car level + weapon level, ExperienceModule.GetLevel) among the unlocked cars.</summary>
		public int CalcBestCarPower()
		{
			var experience = GetModule<ExperienceModule>();
			var weapons = GetModule<WeaponsModule>();
			return State.Cars.Max(c => experience.GetLevel(Defs.CarDefDict[c.CarId], GetUpgrade(c.CarId))
				+ experience.GetLevel(weapons.GetDefById(c.MainWeaponId), weapons.GetUpgrade(c.MainWeaponId)));
		}

		/// <summary>Puts a finished upgrade on its car (UpgradesModule).</summary>
		public void InstallUpgrade(CarUpgradeDef upgrade)
		{
			GetCar(upgrade.ItemId).UpgradeId = upgrade.Id;
		}

		protected override void MakeDefaultState()
		{
			var start = Defs.StartState;
			State.Cars.Add(new CarState { CarId = start.CarId, UpgradeId = GetFirstUpgrade(start.CarId).Id, MainWeaponId = start.WeaponId });
			State.ActiveCarId = start.CarId;
		}

		private void SetActiveCar(string carId)
		{
			if (!IsCarUnlocked(carId) || carId == State.ActiveCarId)
				return;
			State.ActiveCarId = carId;
			OnCarChanged.Invoke(carId);
		}

		/// <summary>Spends the first level's TokenPrice in the car's cards; the car gets the equipped car's weapon.</summary>
		private void UnlockCar(string carId)
		{
			var first = GetFirstUpgrade(carId);
			var money = GetModule<MoneyModule>();
			if (first == null || IsCarUnlocked(carId) || money.Tokens(carId) < first.TokenPrice)
				return;

			money.AddTokens(carId, -first.TokenPrice);
			State.Cars.Add(new CarState { CarId = carId, UpgradeId = first.Id, MainWeaponId = GetMainWeaponIdbyCarId(State.ActiveCarId) });
			GetModule<ExperienceModule>().AddExperience(first.ExpGain);
			OnUnlock.Invoke();
		}

		private void SetActiveWeapon(string weaponId)
		{
			if (!GetModule<WeaponsModule>().IsWeaponUnlocked(weaponId))
				return;
			GetCar(State.ActiveCarId).MainWeaponId = weaponId;
			OnWeaponChanged.Invoke(weaponId);
		}

		private CarState GetCar(string carId)
		{
			return State.Cars.Find(c => c.CarId == carId);
		}

		private List<CarUpgradeDef> Levels(string carId)
		{
			return UpgradeLevels.Of(Defs.CarUpgradeDefs, carId);
		}
	}
}
