/*
 * Tests of the top bar over the menu. Money, experience, league and name labels are compared with
 * the modules they mirror, and the experience bar's delayed count-up is stepped with Frames. Each
 * button is pressed to check the screen or box it opens. Escape is fed through Engine.SetKey, and
 * the coolness bar is checked against values computed from the definitions.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Menu
{
	/// <summary>The top bar over the menu (PlayerStatsOverlay): money, experience, league, coolness, its buttons, Escape.</summary>
	public class TopBarTests : MenuTest
	{
		/// <summary>
		/// Reads the fill amount of a top bar image by name.
		/// </summary>
		static float Fill(string image) { return Part<Image>(Bar, image).fillAmount; }

		[Fact]
		public void MoneyExperienceAndLeagueFollowTheModules()
		{
			InMenu();
			// A registered victory makes sure there is some experience for the bar to show.
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = true }, false);
			var money = Resolve<MoneyModule>();
			var exp = Resolve<ExperienceModule>();
			var league = Resolve<DesertWarsLeaderboardModule>();

			Assert.Equal("<sprite name=money_soft> " + money.Ingame, Text(Bar, "_ingameMoney"));
			Assert.Equal("<sprite name=money_hard> " + money.Real, Text(Bar, "_realMoney"));
			Assert.Equal("<sprite name=money_chest> " + money.ChestCoins, Text(Bar, "_chestMoney"));
			Assert.True(exp.Exp > 0);
			Assert.Equal("/" + exp.NextLevelExp, Text(Bar, "_expTxt"));
			// The experience fill is Exp / NextLevelExp, compared to three decimals.
			Assert.Equal((float)exp.Exp / exp.NextLevelExp, Fill("_earnedExpSld"), 3);
			Assert.Equal(Resolve<PlayerIdentity>().PlayerName, Text(Bar, "_caption"));
			var caption = Part<TMPro.TextMeshProUGUI>(Bar, "_caption").color;
			Assert.Equal(Part<Color>(Bar, "_defaultColor"), caption);
			// Drawn visibly, and not as a premium player's name is.
			Assert.True(caption.a > 0 && caption != Part<Color>(Bar, "_premiumColor") && Part<Color>(Bar, "_premiumColor").a > 0);
			Assert.Equal(league.HonorPoints.ToString(), Text(Bar, "_earnedRatingTxt"));
			// League rating shows the honor points over the league's maximum, cast to int.
			Assert.Equal("/" + (int)league.GetMaxHonorPointForLeague(league.League), Text(Bar, "_ratingTxt"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void AFinishedUpgradeCountsItsExperienceUpAfterAPause()
		{
			InMenu();
			EnterPromo("SEDANCARDS", "tokens", "Sedan:20");
			SharedLogicCommand.UpgradesModule.BuyUpgrade("Sedan_1");
			var exp = Resolve<ExperienceModule>();
			int before = exp.Exp;

			// Finishing the upgrade adds 20 experience to the module at once.
			SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
			Assert.Equal(before + 20, exp.Exp);
			// At frame 55 the bar still shows the old value and fill.
			Frames(55);
			Assert.Equal(before.ToString(), Text(Bar, "_earnedExpTxt"));
			Assert.Equal((float)before / exp.NextLevelExp, Fill("_earnedExpSld"), 3);

			// By frame 100 both bars and the label show the new experience.
			Frames(45);
			Assert.Equal(exp.Exp.ToString(), Text(Bar, "_earnedExpTxt"));
			Assert.Equal((float)exp.Exp / exp.NextLevelExp, Fill("_earnedExpSld"), 3);
			Assert.Equal((float)exp.Exp / exp.NextLevelExp, Fill("_lastExpSld"), 3);
		}

		[Fact]
		public void EachTopBarButtonOpensItsScreen()
		{
			InMenu();
			// Add-money opens the premium shop on tab 2 and records TopPlusButton as where it came
			// from.
			Press(Bar, "_addMoneyButton");
			Assert.IsType<PremiumShopScreen>(Gui.TopOverlay);
			Assert.Equal(2, Part<int>(Gui.TopOverlay, "_currentTab"));
			Assert.Equal("TopPlusButton", PremiumShopScreen.CameFrom);

			Press(Bar, "_chatButton");
			Assert.IsType<ChatScreen>(Gui.TopOverlay);

			Press(Bar, "_profileButton");
			Assert.Equal(Loc("levelup_hint"), Box);

			Press(Bar, "_ratingButton");
			Assert.IsType<MessageBoxScreen>(Dialog);
			Assert.Equal("Offline mode", Text(Dialog, "_caption"));

			Press(Bar, "_settingsButton");
			var settings = (SettingsScreen)Gui.TopOverlay;
			Assert.Equal(1f, Part<CanvasGroup>(settings.tabs[0], "_canvasGroup").alpha);
			Assert.Empty(Errors);
		}

		[Fact]
		public void EscapeClosesTheResultsThenAsksToQuit()
		{
			// Tutorial.CurrentStep is static, so it is saved here and put back in finally, so that
			// other tests do not start with Finished.
			var step = global::Tutorial.CurrentStep;
			try
			{
				InMenu();
				global::Tutorial.CurrentStep = TutorialStep.Finished;
				SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult(), false);
				Gui.Show<ResultsScreen>(GuiScreenType.Dialog);

				// The first Escape closes the results dialog and clears the stored Results.
				Escape();
				Assert.Null(Dialog);
				Assert.Null(Resolve<BattleResultsModule>().Results);

				// The second Escape asks to quit, and button A requests the quit.
				Escape();
				Assert.Equal(Loc("ExitFromGameConfirm"), Box);
				Press(Dialog, "_buttonA");
				Assert.True(Engine.QuitRequested);
			}
			finally
			{
				global::Tutorial.CurrentStep = step;
			}
		}

		void Escape()
		{
			// The key is held for one frame and released in the next, so one press is seen.
			Engine.SetKey(KeyCode.Escape, true);
			Frames(1);
			Engine.SetKey(KeyCode.Escape, false);
			Frames(1);
		}

		[Fact]
		public void TheCoolnessBarFollowsTheChosenCar()
		{
			InMenu();
			var slider = Part<DiagonalCutSlider>(Bar, "_coolnessSlider");
			var defs = Resolve<DefinitionsContainer>().Defs;
			float max = 0, damage = 0;
			// The bar's maximum is the highest car hit points plus the highest weapon damage, each
			// taken over all upgrades.
			foreach (var c in defs.CarUpgradeDefs) max = Mathf.Max(max, c.HitPoints);
			foreach (var w in defs.WeaponUpgradeDefs) damage = Mathf.Max(damage, w.Damage);

			EnterPromo("CARDS", "tokens", "MiniCooper:10");
			SharedLogicCommand.CarsModule.UnlockCar("MiniCooper");
			SharedLogicCommand.CarsModule.SetActiveCar("MiniCooper");

			var car = Resolve<CarsModule>().ActiveCarClone;
			// The car's coolness is its upgrade's hit points plus its main weapon's first-upgrade
			// damage. Both numbers are shown rounded, separated by a space.
			float coolness = defs.CarUpgradeDefDict[car.UpgradeId].HitPoints + Resolve<WeaponsModule>().GetFirstUpgrade(car.MainWeaponId).Damage;
			Assert.Equal(Mathf.RoundToInt(coolness) + " " + Mathf.RoundToInt(max + damage), Text(slider, "_points"));
			Assert.Empty(Errors);
		}
	}
}
