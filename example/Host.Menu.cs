/*
 * Builds the menu background scene and the menu screens as code-made prefabs. RegisterMenuScenes
 * gives Engine the main_menu_bg_new scene: tagged placeholders, a garage camera rig and three
 * helper objects standing alone. RegisterMenuPrefabs supplies one builder per screen and calls
 * RegisterSettingsPrefabs midway for the settings and rating screens. The car and weapon lists
 * both come from ItemListScreen, so they share the scroll view and the ItemView prefab.
 */
using System;
using DesertWars;
using UnityEngine;

namespace Example
{
	public static partial class Host
	{
		static void RegisterMenuScenes()
		{
			Engine.RegisterScene("main_menu_bg_new", () =>
			{
				Tagged("Garage");
				Tagged("MenuBg");
				Tagged("CarOfferSlot");
				Tagged("CarSlot");
				var garageCamera = new GameObject("GarageCamera", typeof(GarageCameraController));
				// With worldPositionStays false, the camera keeps local position zero and so sits
				// on the rig.
				new GameObject("Camera", typeof(Camera), typeof(ReflectionFx)).transform.SetParent(garageCamera.transform, false);
				// GetChild(0) is the camera parented on the line above.
				AddMenuRendering(garageCamera.transform.GetChild(0).gameObject);
				new GameObject("UpgradesModuleUpdater", typeof(UpgradesModuleUpdater));
				new GameObject("SwitchCamerasWithAnim", typeof(SwitchCamerasWithAnim));
				new GameObject("PropertyModuleEventsProcessor", typeof(PropertyModuleEventsProcessor));
			});
		}

		static void RegisterMenuPrefabs()
		{
			Engine.RegisterPrefab("MainMenuScreen", () =>
			{
				var screen = Screen<MainMenuScreen>();
				// The chest slot template also carries a Tutorial component.
				Set(screen.GetComponent<MainMenuScreen>(), "_chestSlotPrefab", Child(screen, "ChestSlot", typeof(ChestSlot), typeof(Tutorial)));
				RegisterChestParts(screen);
				Set(screen.GetComponent<MainMenuScreen>(), "_offerBanner", OfferBanner(screen));
				// The Play button is created but not stored in any screen field.
				Child(screen, "PlayButton", typeof(UnityEngine.UI.Button), typeof(PlayButton));
				return screen;
			});
			Engine.RegisterPrefab("SetupCarScreen", () =>
			{
				var screen = Screen<SetupCarScreen>();
				Set(screen.GetComponent<SetupCarScreen>(), "_offerBanner", OfferBanner(screen));
				return screen;
			});
			Engine.RegisterPrefab("PlayerStatsOverlay", () =>
			{
				var overlay = Screen<PlayerStatsOverlay>();
				Set(overlay.GetComponent<PlayerStatsOverlay>(), "_defaultColor", Color.white);
				Set(overlay.GetComponent<PlayerStatsOverlay>(), "_premiumColor", Color.yellow);
				return overlay;
			});
			RegisterSettingsPrefabs();
			Engine.RegisterPrefab("CarSelectScreen", ItemListScreen<CarSelectScreen>);
			// The weapon list is the car list's layout wrapped with the HardMoneyPopUp tutorial
			// step.
			Engine.RegisterPrefab("WeaponSelectScreen", () => WithItemTutorial(ItemListScreen<WeaponSelectScreen>(), TutorialStep.HardMoneyPopUp));
			Engine.RegisterPrefab("Rarity", () =>
			{
				var rarity = new GameObject("Rarity", typeof(Rarity));
				// Loads one LootboxContentDescription per s_Rarities name from "Rarity/" plus that
				// name; a missing resource leaves a null entry.
				Set(rarity.GetComponent<Rarity>(), "_rarityContainers", Array.ConvertAll(s_Rarities,
					name => Resources.Load<LootboxContentDescription>("Rarity/" + name)));
				return rarity;
			});
			Engine.RegisterPrefab("UpgradeScreen", () =>
			{
				// Each stat value sits in its own row, which the popup shows or hides.
				var screen = Screen<UpgradeScreen>();
				// For "_speed", the value comes from child "Value" under row "_speedRow", and the
				// field receives that row's text.
				foreach (var stat in new[] { "_speed", "_armour", "_damage", "_reloading" })
					Set(screen.GetComponent<UpgradeScreen>(), stat, Child(Child(screen, stat + "Row"), "Value", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
				return screen;
			});
		}

		/// <summary>
		/// The settings screen with its three tabs, language item template, quality toggles and the game's one audio mixer,
		/// which the loader of the saved volumes has too; the rating stars.
		/// </summary>
		static void RegisterSettingsPrefabs()
		{
			Engine.RegisterPrefab("AudioMixerSettingsLoader", () =>
			{
				var loader = new GameObject("AudioMixerSettingsLoader", typeof(AudioMixerSettingsLoader));
				// The loader and the settings screen both load the same "AudioMixer" resource.
				Set(loader.GetComponent<AudioMixerSettingsLoader>(), "_audioMixer", Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer"));
				return loader;
			});
			Engine.RegisterPrefab("SettingsScreen", () =>
			{
				var screen = Screen<SettingsScreen>();
				var settings = screen.GetComponent<SettingsScreen>();
				Set(settings, "_audioMixer", Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer"));
				// Tab order is settings, language, promo codes.
				settings.tabs = Array.ConvertAll(new[] { "SettingsTab", "LanguageTab", "PromoCodesTab" }, name => Child(screen, name, typeof(TabElement)).GetComponent<TabElement>());
				var language = Child(screen, "LanguageItem", typeof(LanguageItem)).GetComponent<LanguageItem>();
				// Two colours, white first and yellow second.
				Set(language, "_colors", new[] { Color.white, Color.yellow });
				Set(settings, "_languageItem", language);
				// Toggles in order Low, Medium, High.
				Set(settings, "_qualityToggles", Array.ConvertAll(new[] { "Low", "Medium", "High" }, name => Child(screen, name, typeof(UnityEngine.UI.Toggle)).GetComponent<UnityEngine.UI.Toggle>()));
				return screen;
			});
			Engine.RegisterPrefab("RateGameScreen", () =>
			{
				var screen = Screen<RateGameScreen>();
				// Builds stars "Star1" to "Star5", each button using its own image as its target
				// graphic.
				Set(screen.GetComponent<RateGameScreen>(), "_stars", Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, i =>
				{
					var star = Child(screen, "Star" + i, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>();
					star.targetGraphic = star.GetComponent<UnityEngine.UI.Image>();
					return star;
				}));
				return screen;
			});
		}

		/// <summary>A garage list screen: its item cards in a scroll view.</summary>
		static GameObject ItemListScreen<T>() where T : Component
		{
			// Shared by the car and weapon lists: each gets a Scroll child and the ItemView
			// prefab.
			var screen = Screen<T>();
			Set(screen.GetComponent<T>(), "_scrollRectTransform", Child(screen, "Scroll", typeof(RectTransform), typeof(UnityEngine.UI.ScrollRect)).transform);
			Set(screen.GetComponent<T>(), "_itemViewPrefab", Resources.Load<ItemView>("ItemView"));
			return screen;
		}
	}
}
