/*
 * Experience gains raise levels according to the experience table, three wins end the beginner
 * matches, and item levels feed car power and the matchmaking tier.
 */
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class ExperienceModuleTests : SharedLogicTest
	{
		private ExperienceModule Experience
		{
			get { return Module<ExperienceModule>(); }
		}

		[Fact]
		public void ExperienceLevelsUpByTheDefinitions()
		{
			var levels = new List<int>();
			Experience.OnLevelUp.Subscribe(levels.Add);

			// 350 experience passes the 100 and 200 thresholds, firing OnLevelUp for levels 1 and
			// 2 and leaving 50 toward the 300 needed next.
			Experience.AddExperience(100 + 200 + 50);

			Assert.Equal(new[] { 1, 2 }, levels);
			Assert.Equal(2, Experience.Level);
			Assert.Equal(50, Experience.Exp);
			Assert.Equal(300, Experience.NextLevelExp);

			// A huge gain stops at the table's last level, with Exp held at that level's
			// threshold.
			Experience.AddExperience(100000);
			Assert.Equal(Defs.ExperienceDefs.Count - 1, Experience.Level);
			Assert.Equal(Experience.NextLevelExp, Experience.Exp);
		}

		[Fact]
		public void ThreeWinsEndTheBeginnerMatches()
		{
			Experience.AddMatchWon();
			Experience.AddMatchWon();
			Assert.True(Experience.IsNoob);
			Experience.AddMatchWon();
			Assert.False(Experience.IsNoob);
		}

		[Fact]
		public void PowerAndTierComeFromItemLevels()
		{
			// Police_2 and Laser are both level 3, and a null upgrade is accepted for a weapon.
			Assert.Equal(3, Experience.GetLevel(Defs.CarDefDict["Police"], Defs.CarUpgradeDefDict["Police_2"]));
			Assert.Equal(3, Experience.GetLevel(Defs.WeaponDefDict["Laser"], null));
			Assert.Equal(0, Experience.Tier);

			// Unlocking Destroyer does not make it active, so current power stays 0 while the best
			// owned car's power is 3. Tier 0 maps to the level range 1 to 1.
			Module<MoneyModule>().AddTokens("Destroyer", 10);
			SharedLogicCommand.CarsModule.UnlockCar("Destroyer");

			Assert.Equal(0, Experience.CurrentCarPower);
			Assert.Equal(3, Module<CarsModule>().CalcBestCarPower());
			Assert.Equal(1, Experience.CarPowerMod);
			Experience.TierToLevelRange(Experience.Tier, out var min, out var max);
			Assert.Equal((1, 1), (min, max));

			// Making Destroyer the active car raises the tier to 3.
			SharedLogicCommand.CarsModule.SetActiveCar("Destroyer");
			Assert.Equal(3, Experience.Tier);
		}
	}
}
