/*
 * Tests of the results screen shown after a battle. ShowResult opens the menu, sets the crown
 * chest's star count and registers a BattleResult with 4 destroyed and 2 deaths through
 * SharedLogicCommand. Only then does it open ResultsScreen as a dialog. Each test reads the
 * screen's labels and images by name and advances frames to watch its staged animations, stars and
 * experience bar.
 */
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>The results screen a finished battle leaves for the main menu.</summary>
	public class ResultsTests : MatchTest
	{
		/// <summary>In the menu, the battle's result registered as GameModeBase does, then shown as TaskShowBattleResults does.</summary>
		ResultsScreen ShowResult(bool victory, bool mostKills, int starsBefore = 0)
		{
			StartInMenu();
			State<KingChestState>(Resolve<KingChestModule>()).Stars = starsBefore;
			// The result is registered before the screen is shown, and the crown-chest test
			// repeats this order before it reopens the screen.
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = victory, MostKills = mostKills, Destroyed = 4, Deaths = 2 }, false);
			Gui.Show<ResultsScreen>(GuiScreenType.Dialog);
			return (ResultsScreen)Gui.TopDialog;
		}

		[Fact]
		public void SummaryShowsTheLoadoutStatsAndStarsOneAfterAnother()
		{
			var results = ShowResult(true, true);
			var car = Resolve<CarsModule>().ActiveCarClone;
			var carDef = Resolve<DefinitionsContainer>().Defs.CarDefDict[car.CarId];

			Assert.Equal(Loc(carDef.Name), Text(results, "_carName"));
			Assert.Equal("1", Text(results, "_upgrade"));
			// Destroyed 4 and Deaths 2 from the registered result show as "4" and "2".
			Assert.Equal(new[] { "4", "2" }, new[] { Text(results, "_kills"), Text(results, "_deaths") });
			Assert.Equal(Loc("Victory") + " " + Resolve<BattleResultsModule>().PremiumChestStars + "/3", Text(results, "_victoryCount"));
			// The MVP mark is on because MostKills was set.
			Assert.True(Part<GameObject>(results, "_mvp").activeSelf);
			// The stars appear in turn. The victory star shows by frame 2 and the frags star by
			// frame 14, while the MVP star is still hidden at frame 14.
			Frames(2);
			Assert.True(Part<Image>(results, "_victoryStar").gameObject.activeSelf);
			Assert.False(Part<Image>(results, "_fragsStar").gameObject.activeSelf);
			Frames(12);
			Assert.True(Part<Image>(results, "_fragsStar").gameObject.activeSelf);
			Assert.False(Part<Image>(results, "_mvpStar").gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void CrownChestCountsTheNewStarsAndOpensWhenFull()
		{
			// Starting from 18 stars, a victory with most kills is expected to bring the counter
			// to 20 of 25 after the animation's 20 frames.
			var results = ShowResult(true, true, 18);
			Frames(20);
			Assert.Equal("<color=#74E3E8FF>20</color>/25", Text(results, "_kingChestCounter"));
			Part<Button>(results, "_kingChestButton").onClick.Invoke();
			Assert.True(Gui.TopOverlay is SuperChestPopupScreen);

			Gui.Close(results.gameObject);
			// At 23 stars the same win brings the chest to 25 of 25. Clicking it then opens the
			// chest and sets the stars back to 0.
			State<KingChestState>(Resolve<KingChestModule>()).Stars = 23;
			SharedLogicCommand.BattleResultsModule.RegisterResult(new S.BattleResult { Victory = true, MostKills = true }, false);
			results = Gui.Show<ResultsScreen>(GuiScreenType.Dialog);
			Assert.Equal("<color=#74E3E8FF>25</color>/25", Text(results, "_kingChestCounter"));
			Part<Button>(results, "_kingChestButton").onClick.Invoke();
			// Opened: the popup hands the crown chest's rewards to the chest animation.
			Assert.Equal(0, Resolve<KingChestModule>().Stars);
			NoErrors();
		}

		[Fact]
		public void GainedExperienceFillsAfterTwoSeconds()
		{
			var results = ShowResult(false, false);
			var exp = Resolve<ExperienceModule>();
			// The target fill is Exp / NextLevelExp. The earned bar starts at the old bar's fill,
			// below that target.
			float end = (float)exp.Exp / exp.NextLevelExp;
			var earned = Part<Image>(results, "_earnedExpSld");

			Assert.Equal(Part<Image>(results, "_lastExpSld").fillAmount, earned.fillAmount);
			Assert.True(earned.fillAmount < end);
			Assert.Equal("/" + exp.NextLevelExp, Text(results, "_expTxt"));
			Frames(90);
			// After 90 frames the bar has reached the target, within a small float margin, and the
			// label shows the full Exp.
			Assert.True(earned.fillAmount >= end - 0.001f);
			Assert.Equal(exp.Exp.ToString(), Text(results, "_earnedExpTxt"));
		}

		[Fact]
		public void PremiumBoughtFromTheResultsGivesItsBonusAndCollectClears()
		{
			var results = ShowResult(true, false);
			Assert.True(Run(() => Resolve<DesertWarsPurchaser>().IsInitialized()));
			var battle = Resolve<BattleResultsModule>();
			// The premium revenue is higher, so the expected soft money is the current amount plus
			// the difference between the two revenues.
			Assert.True(battle.GetBattleRevenueIngame(true) > battle.GetBattleRevenueIngame());
			int soft = Resolve<MoneyModule>().Ingame + battle.GetBattleRevenueIngame(true) - battle.GetBattleRevenueIngame();

			results.BuyPremium();
			Assert.True(Gui.TopOverlay is PremiumScreen);
			// The next purchase is paid before BuyProductID runs, and money is then polled until
			// the premium bonus arrives.
			UnityPurchasing.PayNextPurchase();
			Resolve<DesertWarsPurchaser>().BuyProductID(Resolve<DefinitionsContainer>().Defs.PremiumPackDefs[0].Id);
			Assert.True(Run(() => Resolve<MoneyModule>().Ingame == soft));

			// Collecting hides the screen and clears the module's stored Results.
			Part<Button>(results, "_receiveWithPremiumButton").onClick.Invoke();
			Assert.False(results.gameObject.activeSelf);
			Assert.Null(Resolve<BattleResultsModule>().Results);
		}
	}
}
