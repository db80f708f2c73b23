/*
 * Checks the reward reveal. A helper credits rewards the way a chest does and hands them to the
 * chest animator. The animator shows one card at a time with a claim button, then all cards as
 * tiles in a grid with an OK button. A chest shown meanwhile waits its turn in the same screen.
 * Other tests check tile icons, borders and glow by rarity, and the rarity table itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Chests
{
	/// <summary>The reward reveal, its tiles and the rarity colours.</summary>
	public class RewardsTests : ChestTest
	{
		static RewardsPopupScreen Reveal { get { return Screen<RewardsPopupScreen>(); } }

		/// <summary>The rewards granted as a chest grants them, then shown as a chest's are.</summary>
		static List<ChestsRewardDef> GiveAndShow(string chestTag, params string[] rewardIds)
		{
			// Each id is looked up in the reward definitions, so an unknown id throws. Rewards are
			// credited before anything is shown, and the animator only displays them.
			var rewards = rewardIds.Select(id => Resolve<Definitions>().ChestsRewardDefDict[id]).ToList();
			rewards.ForEach(Resolve<MoneyModule>().AddReward);
			var chest = Resolve<DesertWarsChestModule>().GetChestByTag(chestTag);
			Resolve<ChestAnimator>().ShowChest((ChestType)chest.ChestRarity, chest, rewards);
			return rewards;
		}

		/// <summary>Waits for the window and its claim button (hidden a second per card) and presses it.</summary>
		void Claim()
		{
			Assert.True(Run(() => Shown(Reveal, "window") && Shown(Reveal, "claimButton"), 5f));
			Press(Reveal, "claimButton");
		}

		/// <summary>Claims every card and waits for the grid's OK.</summary>
		void ClaimAll(int cards)
		{
			// Each claim reveals the next card, and the last one leads to the grid.
			for (int i = 0; i < cards; i++)
				Claim();
			Assert.True(Run(() => Shown(Reveal, "okButton"), 5f));
		}

		static ChestRewardItem Tile(string itemId)
		{
			// Single throws unless exactly one tile holds a reward for that item.
			return Reveal.GetComponentsInChildren<ChestRewardItem>().Single(t => Part<ChestsRewardDef>(t, "_def").ItemId == itemId);
		}

		[Fact]
		public void RewardsRevealCardByCardThenInAGridAndTheNextChestWaits()
		{
			GiveAndShow("chest_golden", "r_soft_2000", "r_cards_Golf_5", "r_cards_ShotGun_5");
			Run(() => Text(Reveal, "lootBoxName") == Loc("chest_golden"), 2f);
			Frames(1);

			Assert.Equal(Loc("bank_inapp"), Text(Reveal, "rewardName"));
			Assert.Equal("+2000<sprite name=money_soft>", Text(Reveal, "_amount"));
			Assert.Equal("<size=40><sprite name=money_soft></size> 500", Text(Reveal, "moneyAmount"));
			Assert.False(Shown(Reveal, "claimButton"));
			// This chest is shown while the golden one is still revealing, so it is held until the
			// first reveal is done.
			GiveAndShow("chest_free", "r_soft_100");

			Claim();
			// Golf cards take the colour of rarity 0, and ShotGun cards take that of rarity 1.
			var common = Resolve<Rarity>().GetRarity(0).GetHexColor();
			Assert.Equal("<color=#" + common + ">" + Loc("Golf"), Text(Reveal, "rewardName"));
			Assert.Equal("x5", Text(Reveal, "_amount"));
			Assert.Equal("0/10", Text(Reveal, "tokensAmount"));
			Assert.True(Shown(Reveal, "slider") && !Shown(Reveal, "moneyAmount"));

			Claim();
			Assert.Equal("<color=#" + Resolve<Rarity>().GetRarity(1).GetHexColor() + ">" + Loc("ShotGun"), Text(Reveal, "rewardName"));
			ClaimAll(1);
			Assert.Equal(3, Reveal.GetComponentsInChildren<ChestRewardItem>().Length);
			// The grid has one tile per reward, in the order given.
			Assert.Equal(new[] { "+2000", "+5", "+5" }, Reveal.GetComponentsInChildren<ChestRewardItem>().Select(t => Text(t, "_amount")));

			Press(Reveal, "okButton");
			// OK does not close the screen while the free chest waits. The same screen reveals it,
			// and only the second OK leaves no dialog.
			Assert.Same(Reveal, Gui.TopDialog);
			Run(() => Text(Reveal, "lootBoxName") == Loc("chest_free"), 2f);
			Assert.Equal("+100<sprite name=money_soft>", Text(Reveal, "_amount"));
			ClaimAll(1);
			Press(Reveal, "okButton");
			Assert.Null(Gui.TopDialog);
			Assert.Empty(Errors);
		}

		[Fact]
		public void EveryRewardAFreeChestCanGiveHasItsTile()
		{
			var defs = Resolve<Definitions>();
			// The free chest's pools are the list entries with its id, and each pool names one
			// reward. All of these are granted and shown, so each one needs a working tile.
			var pools = defs.ChestsRewardPoolListDefs.Where(l => l.Id == "chest_free").Select(l => l.PoolId).ToList();
			var rewards = GiveAndShow("chest_free", defs.ChestsRewardPoolDefs.Where(p => pools.Contains(p.Id)).Select(p => p.RewardId).ToArray());
			ClaimAll(rewards.Count);

			Assert.Equal(rewards.Select(r => "+" + r.Amount), Reveal.GetComponentsInChildren<ChestRewardItem>().Select(t => Text(t, "_amount")));
			Assert.Empty(Errors);
		}

		[Fact]
		public void UpgradeableTokenTileGlowsAndLeadsToTheGarage()
		{
			// These 5 plus the chest's 5 give Golf the 10 cards that unlock it, so its tile glows
			// and links to the garage. ShotGun's 5 cards do not.
			Resolve<MoneyModule>().AddTokens("Golf", 5);
			GiveAndShow("chest_golden", "r_cards_Golf_5", "r_cards_ShotGun_5");
			ClaimAll(2);

			var golf = Tile("Golf");
			Assert.Equal("+5", Text(golf, "_amount"));
			Assert.True(Shown(golf, "_carTokenIcon") && !Shown(golf, "_weaponTokenIcon"));
			Assert.Equal("car_golf", Part<Image>(golf, "_carTokenIcon").sprite.name);
			Assert.Equal(Resolve<Rarity>().GetRarity(0).Color, Part<Image>(golf, "_border").color);
			Assert.True(Part<Image>(golf, "_glow").enabled && Shown(golf, "_upgrade") && Part<Button>(golf, "_goToGarageButton").enabled);

			var shotgun = Tile("ShotGun");
			Assert.True(Shown(shotgun, "_weaponTokenIcon"));
			Assert.Equal(Resolve<Rarity>().GetRarity(1).Color, Part<Image>(shotgun, "_border").color);
			Assert.False(Part<Image>(shotgun, "_glow").enabled || Shown(shotgun, "_upgrade") || Part<Button>(shotgun, "_goToGarageButton").enabled);

			// The link closes the reveal and opens car selection on Golf.
			Press(golf, "_goToGarageButton");
			Assert.Null(Gui.TopDialog);
			Assert.IsType<CarSelectScreen>(Gui.TopScreen);
			Assert.Equal(Loc("Golf"), Part<TMPro.TextMeshProUGUI>(Gui.TopScreen, "_name").text);
			Assert.Empty(Errors);
		}

		[Fact]
		public void RarityColoursByIndexAndNoneBeyond()
		{
			var rarity = Resolve<Rarity>();
			var legendary = Resources.Load<LootboxContentDescription>("Rarity/Legendary");
			// Index 3 is the legendary asset loaded from Resources.
			Assert.Same(legendary, rarity.GetRarity(3));

			var image = new GameObject("image", typeof(Image)).GetComponent<Image>();
			var text = new GameObject("text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
			rarity.ColorElements(3, image);
			rarity.ColorElements(2, text);
			Assert.Equal(legendary.Color, image.color);
			Assert.Equal(rarity.GetRarity(2).Color, text.color);

			// Only indexes 0 to 3 are valid; any other index throws as an array index would.
			Assert.Throws<IndexOutOfRangeException>(() => rarity.GetRarity(4));
			Assert.Throws<IndexOutOfRangeException>(() => rarity.GetRarity(-1));
			// The alpha form is the plain hex with 80 appended.
			Assert.Equal(legendary.GetHexColor() + "80", legendary.GetHexColorWithAlpha());
		}
	}
}
