using System;
using System.Linq;
using LordaraLib.ServerClientUtils;
using LordaraLib.UI;
using TMPro;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Quests
{
	public class DailyQuestTests : QuestTest
	{
		[Fact]
		public void DailyListShowsThreeQuestsRerollsOneAndTellsTheWaitForTheNext()
		{
			StartInMenu();
			AddDailyQuests(2);
			OpenQuests().ShowCombatMissions();
			Assert.Equal(3, Rows.Length);

			var first = Rows[0].QuestDef.Id;
			Press(Rows[0], "_rerollButton");
			Frames(1);
			Assert.Equal(3, Rows.Length);
			Assert.DoesNotContain(first, Rows.Select(r => r.QuestDef.Id));

			Press(Rows[1], "_rerollButton");
			Frames(1);
			var box = (GenericMessageBoxScreen)Gui.TopDialog;
			Assert.Equal("You can change a quest in 23:59", Part<Text>(box, "_description").text);
			Assert.Empty(Errors);
		}

		[Fact]
		public void QuestRowShowsProgressRewardsAndTheCooldownAfterItsClaim()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			Progress("quest_gun", 3);
			var row = Row("quest_gun");
			Assert.Equal("3/5", Text(row, "_progress"));
			Assert.Equal("<sprite name=money_soft> 100", Part<TMP_Text[]>(row, "_rewards")[0].text);
			Assert.False(Shown(row, "_getRevenueButton"));

			Progress("quest_car", 3);
			Assert.True(Shown(Row("quest_car"), "_getRevenueButton"));
			Assert.False(Shown(Row("quest_car"), "_rerollButton"));
			Press(Row("quest_car"), "_getRevenueButton");
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			Frames(1);
			Resolve<SharedTime>().SetServerTime(DateTime.UtcNow.AddMinutes(15));
			Frames(1);
			row = Row("quest_car");
			Assert.True(Shown(row, "_cooldownLocker"));
			Assert.True(Shown(row, "_adsButton"));
			Assert.StartsWith("New quest in \n<size=50>0:44:", Text(row, "_cooldownText"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ClaimOpensTheRewardPopupAndTheAdButtonClaimsDoubled()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			Progress("quest_car", 3);
			Progress("quest_gun", 5);
			var soft = Money.Ingame;

			Press(Row("quest_car"), "_getRevenueButton");
			var popup = Gui.Get<QuestRewardPopupScreen>();
			Assert.Same(popup, Gui.TopDialog);
			Assert.Equal(soft, Money.Ingame);

			Press(Row("quest_gun"), "_getRevenueX2Button");
			Frames(2);
			Assert.Equal(soft + 200, Money.Ingame);
			Assert.EndsWith("> 200", Text(popup, "_amount"));
			Assert.False(Shown(popup, "_doubleButton"));
			Assert.Empty(Errors);
		}
	}
}
