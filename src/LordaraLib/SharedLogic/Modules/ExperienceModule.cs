using System;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The player's level and experience (ExperienceDefs: NextLevelExp per level), the matches won, and the
	/// item levels and car power that matchmaking and bots go by.
	/// </summary>
	public class ExperienceModule : SharedLogicModule<ExperienceModuleState>
	{
		/// <summary>Players with fewer wins are beginners: own rooms, gentler bots.</summary>
		private const int NoobWins = 3;
		/// <summary>Power levels (car level + weapon level) per matchmaking tier.</summary>
		private const int LevelsPerTier = 1;

		public readonly ModuleEvent OnExperienceChanged = new ModuleEvent();
		/// <summary>Carries the new level.</summary>
		public readonly ModuleEvent<int> OnLevelUp = new ModuleEvent<int>();

		public int Level
		{
			get { return State.Level; }
		}

		/// <summary>Experience within the level.</summary>
		public int Exp
		{
			get { return State.Exp; }
		}

		public int NextLevelExp
		{
			get { return Defs.ExperienceDefs[Math.Min(State.Level, Defs.ExperienceDefs.Count - 1)].NextLevelExp; }
		}

		public int MatchesWon
		{
			get { return State.MatchesWon; }
		}

		public bool IsNoob
		{
			get { return State.MatchesWon < NoobWins; }
		}

		/// <summary>The equipped car's power: its level plus its weapon's.</summary>
		public int CurrentCarPower
		{
			get
			{
				var cars = GetModule<CarsModule>();
				return GetLevel(Defs.CarDefDict[cars.ActiveCarId], cars.CurrentCarUpgrade) + GetLevel(cars.CurrentMainWeapon, cars.CurrentWeaponUpgrade);
			}
		}

		/// <summary>Half of what the best car outdoes the equipped one by, so a weaker car lowers the matching only half.</summary>
		public int CarPowerMod
		{
			get { return (GetModule<CarsModule>().CalcBestCarPower() - CurrentCarPower) / 2; }
		}

		public int Tier
		{
			get { return Math.Max(0, CurrentCarPower + CarPowerMod) / LevelsPerTier; }
		}

		/// <summary>The power levels a tier spans.</summary>
		public void TierToLevelRange(int tier, out int min, out int max)
		{
			min = tier * LevelsPerTier;
			max = min + LevelsPerTier - 1;
		}

		/// <summary>An item's level: its rarity plus its upgrade level (none counts as 0).</summary>
		public int GetLevel(CarDef def, CarUpgradeDef upgrade)
		{
			return ItemLevel(def, upgrade);
		}

		public int GetLevel(WeaponDef def, WeaponUpgradeDef upgrade)
		{
			return ItemLevel(def, upgrade);
		}

		/// <summary>Adds experience, levelling up (each raising OnLevelUp) as NextLevelExp is reached; the last level keeps at most its NextLevelExp.</summary>
		public void AddExperience(int amount)
		{
			if (amount <= 0)
				return;

			State.Exp += amount;
			var lastLevel = Defs.ExperienceDefs.Count - 1;
			while (State.Level < lastLevel && State.Exp >= NextLevelExp)
			{
				State.Exp -= NextLevelExp;
				State.Level++;
				OnLevelUp.Invoke(State.Level);
			}
			if (State.Level >= lastLevel)
				State.Exp = Math.Min(State.Exp, NextLevelExp);
			OnExperienceChanged.Invoke();
		}

		public void AddMatchWon()
		{
			State.MatchesWon++;
		}

		private static int ItemLevel(BaseItem def, UpgradeDef upgrade)
		{
			return def.Rarity + (upgrade != null ? upgrade.Level : 0);
		}
	}
}
