using System;
using DesertWars;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Host
	{
		static void RegisterShopPrefabs()
		{
			Engine.RegisterPrefab("PremiumShopScreen", () =>
			{
				var screen = Screen<PremiumShopScreen>();
				var shop = screen.GetComponent<PremiumShopScreen>();
				// The four tabs: token deals, crates, crystals, premium packs.
				shop.tabs = Array.ConvertAll(new[] { "TokensTab", "CratesTab", "CrystalsTab", "PremiumTab" },
					name => Child(screen, name, typeof(TabElement)).GetComponent<TabElement>());
				// Each tab's page holds its list.
				var pages = Array.ConvertAll(shop.tabs, tab => Child(tab.gameObject, "Page", typeof(CanvasGroup)));
				for (int i = 0; i < pages.Length; i++) Set(shop.tabs[i], "_canvasGroup", pages[i].GetComponent<CanvasGroup>());
				Set(shop, "_tokenShopContainer", Child(pages[0], "List", typeof(RectTransform)).transform);
				Set(shop, "_lootboxContainer", Child(pages[1], "List", typeof(RectTransform)).transform);
				Set(shop, "_hardMoneyContainer", Child(pages[2], "List", typeof(RectTransform)).transform);
				var premiumList = Child(pages[3], "List", typeof(RectTransform)).transform;
				Set(shop, "_premiumContainer", premiumList);
				// The subscription terms beside the premium packs (shown on the iPhone only).
				Set(Child(pages[3], "SubscriptionTerms", typeof(RectTransform), typeof(iOSSubscriptionInfo)).GetComponent<iOSSubscriptionInfo>(), "_content", premiumList);
				// The crystal cards take their clicks on the card itself.
				var moneyCard = FreeStuffCard<MoneyShopItem>(Child(screen, "MoneyCard", typeof(MoneyShopItem), typeof(Button)));
				// The "popular" badge is off until the shop marks a card.
				var popular = Child(moneyCard.gameObject, "popular");
				popular.SetActive(false);
				Set(moneyCard, "_popular", popular);
				Set(shop, "_hardMoneyItemPrefab", moneyCard);
				var freeCrate = FreeStuffCard<LootboxShopItem>(Child(screen, "FreeCrateCard", typeof(LootboxShopItem)));
				Set(freeCrate, "_isFree", true);
				Set(shop, "_freeLootboxItemPrefab", freeCrate);
				Set(shop, "_lootboxItemPrefab", Child(screen, "CrateCard", typeof(LootboxShopItem)).GetComponent<LootboxShopItem>());
				return screen;
			});
			Engine.RegisterPrefab("BankScreen", BankScreenPrefab);
			Engine.RegisterPrefab("PackageOfferPopup", OfferPopupPrefab);
		}

		/// <summary>The bank: a list of the cards for soft money, one of the cards for hard money.</summary>
		static GameObject BankScreenPrefab()
		{
			var screen = Screen<BankScreen>();
			var bank = screen.GetComponent<BankScreen>();
			Set(bank, "_ingameContainer", Child(screen, "IngameList", typeof(RectTransform)).transform);
			Set(bank, "_realContainer", Child(screen, "RealList", typeof(RectTransform)).transform);
			return screen;
		}

		/// <summary>The offer popup: the reward grid with its (hidden) tile template.</summary>
		static GameObject OfferPopupPrefab()
		{
			var screen = Screen<PackageOfferPopup>();
			var grid = Child(screen, "Grid", typeof(RectTransform), typeof(GridLayoutGroup));
			Set(screen.GetComponent<PackageOfferPopup>(), "_grid", grid.GetComponent<GridLayoutGroup>());
			var tile = Child(grid, "RewardItem", typeof(ChestRewardItem));
			Set(tile.GetComponent<ChestRewardItem>(), "_goToGarageButton", Child(tile, "GoToGarage", typeof(Button)).GetComponent<Button>());
			tile.SetActive(false);
			Set(screen.GetComponent<PackageOfferPopup>(), "_rewardItemPrefab", tile.GetComponent<ChestRewardItem>());
			foreach (var button in new[] { "_buyButton", "_closeButton" })
				Set(screen.GetComponent<PackageOfferPopup>(), button, Child(screen, button.TrimStart('_'), typeof(Button)).GetComponent<Button>());
			return screen;
		}

		/// <summary>The offer banner: a picture for each offer's icon, the name and the countdown, the card its button.</summary>
		static PackageOfferBanner OfferBanner(GameObject parent)
		{
			var go = Child(parent, "OfferBanner", typeof(PackageOfferBanner), typeof(Button));
			var banner = go.GetComponent<PackageOfferBanner>();
			var picture = Child(go, "offer_starter", typeof(Image)).GetComponent<Image>();
			picture.sprite = Resources.Load<Sprite>("offer_starter");
			Set(banner, "_offerImages", new[] { picture });
			Set(banner, "_packageName", new[] { Child(go, "Name", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>() });
			Set(banner, "_timer", new[] { Child(go, "Timer", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>() });
			Set(banner, "_glows", new[] { Child(go, "Glow", typeof(Image)).GetComponent<Image>() });
			return banner;
		}

		/// <summary>A shop card with the particles that mark a free gift.</summary>
		static T FreeStuffCard<T>(GameObject card) where T : Component
		{
			var item = card.GetComponent<T>();
			Set(item, "_particles", new[] { Child(card, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>() });
			return item;
		}

		static readonly string[] s_Rarities = { "Common", "Rare", "Epic", "Legendary" };

		/// <summary>
		/// The main menu's chest parts: each chest button its own, the slot template's chest looks by rarity.
		/// </summary>
		static void RegisterChestParts(GameObject mainMenu)
		{
			var slot = mainMenu.GetComponentInChildren<ChestSlot>(true);
			Set(slot, "SlotButton", Child(slot.gameObject, "SlotButton", typeof(Button)).GetComponent<Button>());
			Set(slot, "ChestInfos", Array.ConvertAll(s_Rarities, name => Resources.Load<LootboxContentDescription>("Rarity/" + name)));
			var menu = mainMenu.GetComponent<MainMenuScreen>();
			foreach (var button in new[] { "_kingChestButton", "_spinBattleChestButton", "_battleChestInfoButton" })
				Set(menu, button, Child(mainMenu, button.TrimStart('_'), typeof(Button)).GetComponent<Button>());
			// The crate roulette's strip: a cell per rarity, named after it, that glows when the spin stops on it; cells so
			// wide that the spin's slow-down steps five of them, which brings the rolled rarity's cell to rest.
			var roulette = Child(mainMenu, "Roulette", typeof(Roulette)).GetComponent<Roulette>();
			roulette.grid = Child(roulette.gameObject, "Grid", typeof(RectTransform), typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
			roulette.grid.cellSize = new Vector2(555, 555);
			foreach (var rarity in s_Rarities)
			{
				var cell = Child(roulette.grid.gameObject, rarity, typeof(RectTransform), typeof(Animation));
				cell.GetComponent<Animation>().clip = new AnimationClip { name = "roulette_glow" };
				Child(cell, "Glow", typeof(RectTransform), typeof(Image));
			}
			Set(menu, "_roulette", roulette);
		}

		/// <summary>
		/// The chest popup's two containers (rewards, description); the reward reveal: its card block (faded as a group),
		/// the grid with its tile template, its buttons.
		/// </summary>
		static void RegisterChestPrefabs()
		{
			Engine.RegisterPrefab("ChestPopupScreen", () =>
			{
				var screen = Screen<ChestPopupScreen>();
				foreach (var container in new[] { "_rewardsContainer", "_rewardsDescriptionContainer" })
					Set(screen.GetComponent<ChestPopupScreen>(), container, Child(screen, container.TrimStart('_'), typeof(RectTransform)).transform);
				return screen;
			});
			Engine.RegisterPrefab("RewardsPopupScreen", () =>
			{
				var screen = Screen<RewardsPopupScreen>();
				screen.AddComponent<Animator>();
				var popup = screen.GetComponent<RewardsPopupScreen>();
				Set(popup, "rewardBlock", Child(screen, "RewardBlock", typeof(CanvasGroup)));
				var grid = Child(screen, "AllRewards", typeof(RectTransform), typeof(GridLayoutGroup));
				Set(popup, "allRewardsBlock", grid);
				Set(popup, "allRewardsGrid", grid.GetComponent<GridLayoutGroup>());
				var tile = Child(grid, "RewardItem", typeof(ChestRewardItem));
				Set(tile.GetComponent<ChestRewardItem>(), "_goToGarageButton", Child(tile, "GoToGarage", typeof(Button)).GetComponent<Button>());
				tile.SetActive(false);
				Set(popup, "rewardItemPrefab", tile.GetComponent<ChestRewardItem>());
				foreach (var button in new[] { "claimButton", "okButton", "speedupSmallRewards" })
					Set(popup, button, Child(screen, button, typeof(Button)).GetComponent<Button>());
				return screen;
			});
		}
	}
}
