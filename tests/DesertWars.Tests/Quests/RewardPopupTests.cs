/*
 * Checks the quest reward popup: its amount and double-offer texts, that closing pays the single
 * reward, and that the ad button pays double once and keeps the popup up. It also checks which
 * icon the reward drawer shows for each reward kind.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Quests
{
	public class RewardPopupTests : QuestTest
	{
		[Fact]
		public void PopupShowsTheRewardAndTheDoubleOfferAndClosingClaimsIt()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			var car = QuestOf("DependsOnCar");
			Complete(car.Id);
			var soft = Money.Ingame;
			Press(Row(car.Id), "_getRevenueButton");
			var popup = Gui.Get<QuestRewardPopupScreen>();
			Assert.Equal("<size=90><sprite name=money_soft></size><voffset=0.15em> " + Soft(car), Text(popup, "_amount"));
			Assert.EndsWith("\n<sprite name=money_soft> " + 2 * Soft(car), Text(popup, "_doubleText"));
			Assert.True(Shown(popup, "_doubleButton"));

			// Tapping anywhere closes the popup and pays the single reward, leaving no completed
			// quest.
			Press(popup, "_closeOnTapAnywhere");
			Assert.False(popup.gameObject.activeSelf);
			Assert.Equal(soft + Soft(car), Money.Ingame);
			Assert.False(Quests.AnyCompletedQuests);
			Assert.Empty(Errors);
		}

		[Fact]
		public void PopupAdButtonClaimsDoubledAndReopensDoubledWithItsClickSoundAfterAHide()
		{
			StartInMenu();
			OpenQuests().ShowCombatMissions();
			var car = QuestOf("DependsOnCar");
			var gun = QuestOf("DependsOnGun");
			Complete(car.Id);
			Complete(gun.Id);
			var soft = Money.Ingame;
			Press(Row(car.Id), "_getRevenueButton");
			var popup = Gui.Get<QuestRewardPopupScreen>();
			// Closing the first popup with its button pays the car reward, which the later totals
			// include.
			Press(popup, "_button");

			var sounds = new List<string>();
			// Played is listened to only around the second claim and the double press, and exactly
			// one UiClick is recorded in that span.
			MasterAudio.Played += sounds.Add;
			Press(Row(gun.Id), "_getRevenueButton");
			Press(popup, "_doubleButton");
			Frames(2);
			MasterAudio.Played -= sounds.Add;
			Assert.Equal(new[] { "UiClick" }, sounds);
			Assert.Equal(soft + Soft(car) + 2 * Soft(gun), Money.Ingame);
			Assert.True(popup.gameObject.activeSelf);
			Assert.EndsWith("> " + 2 * Soft(gun), Text(popup, "_amount"));
			Assert.False(Shown(popup, "_doubleButton"));

			// Closing after the doubled claim pays nothing more.
			Press(popup, "_closeButton");
			Assert.Equal(soft + Soft(car) + 2 * Soft(gun), Money.Ingame);
			Assert.Empty(Errors);
		}

		[Fact]
		public void RewardDrawerShowsTheIconAndAmountOfTheKind()
		{
			StartInMenu();
			var drawer = Object.Instantiate(Resources.Load<QuestRewardDrawer>("QuestRewardDrawer"));
			// Kind real shows the hard-currency icon and tokens the token icon, with the amount as
			// plain text.
			drawer.Draw(new ChestsRewardDef { ItemType = "real", Amount = 10 });
			Assert.Same(Part<Sprite>(drawer, "_hardIcon"), Part<Image>(drawer, "_icon").sprite);
			Assert.Equal("10", Part<Text>(drawer, "_amount").text);
			drawer.Draw(new ChestsRewardDef { ItemType = "tokens", Amount = 5 });
			Assert.Same(Part<Sprite>(drawer, "_tokenIcon"), Part<Image>(drawer, "_icon").sprite);
		}
	}
}
