/*
 * Checks the daily quest list under the combat missions tab: its three rows, one reroll before a
 * wait message, row progress and reward texts, and the cooldown lock a row shows after its claim
 * until a new quest arrives. Server time is moved through SharedTime to reach that cooldown.
 */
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
			OpenQuests().ShowCombatMissions();
			Assert.Equal(3, Rows.Length);

			var first = Rows[0].QuestDef.Id;
			// After a reroll there are still three rows, and none of them carries the old quest
			// id.
			Press(Rows[0], "_rerollButton");
			Frames(1);
			Assert.Equal(3, Rows.Length);
			Assert.DoesNotContain(first, Rows.Select(r => r.QuestDef.Id));

			Press(Rows[1], "_rerollButton");
			Frames(1);
			// A second reroll is refused with a message box that names the wait.
			var box = (GenericMessageBoxScreen)Gui.TopDialog;
			Assert.Equal("You can change a quest in 23:59", Part<Text>(box, "_description").text);
			Assert.Empty(Errors);
		}

		[Fact]
		public void QuestRowShowsProgressRewardsAndTheCooldownAfterItsClaim()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			var gun = QuestOf("DependsOnGun");
			Progress(gun.Id, 3);
			var row = Row(gun.Id);
			Assert.Equal("3/" + gun.Amount, Text(row, "_progress"));
			Assert.Equal("<sprite name=money_soft> " + Soft(gun), Part<TMP_Text[]>(row, "_rewards")[0].text);
			Assert.False(Shown(row, "_getRevenueButton"));

			var car = QuestOf("DependsOnCar").Id;
			Complete(car);
			Assert.True(Shown(Row(car), "_getRevenueButton"));
			Assert.False(Shown(Row(car), "_rerollButton"));
			// The slot index is kept because the claimed row is replaced by another quest.
			var slot = Array.IndexOf(Rows, Row(car));
			Press(Row(car), "_getRevenueButton");
			Press(Gui.Get<QuestRewardPopupScreen>(), "_button");
			Frames(1);
			Resolve<SharedTime>().SetServerTime(DateTime.UtcNow.AddMinutes(15));
			Frames(1);
			row = Rows[slot];
			Assert.NotEqual(car, row.QuestDef.Id);
			Assert.True(Shown(row, "_cooldownLocker"));
			Assert.True(Shown(row, "_adsButton"));
			// With the clock moved 15 minutes on, the cooldown text shows 0:44 and some seconds.
			Assert.StartsWith("New quest in \n<size=50>0:44:", Text(row, "_cooldownText"));
			Assert.Empty(Errors);
		}

		[Fact]
		public void ClaimOpensTheRewardPopupAndTheAdButtonClaimsDoubled()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			var car = QuestOf("DependsOnCar").Id;
			var gun = QuestOf("DependsOnGun");
			Complete(car);
			Complete(gun.Id);
			var soft = Money.Ingame;

			Press(Row(car), "_getRevenueButton");
			var popup = Gui.Get<QuestRewardPopupScreen>();
			Assert.Same(popup, Gui.TopDialog);
			// Opening the popup pays nothing yet.
			Assert.Equal(soft, Money.Ingame);

			Press(Row(gun.Id), "_getRevenueX2Button");
			Frames(2);
			// Only the doubled gun reward lands; the car reward waiting in the open popup is not
			// paid here.
			Assert.Equal(soft + 2 * Soft(gun), Money.Ingame);
			Assert.EndsWith("> " + 2 * Soft(gun), Text(popup, "_amount"));
			Assert.False(Shown(popup, "_doubleButton"));
			Assert.Empty(Errors);
		}
	}
}
