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
				new GameObject("Camera", typeof(Camera), typeof(ReflectionFx)).transform.SetParent(garageCamera.transform, false);
				new GameObject("UpgradesModuleUpdater", typeof(UpgradesModuleUpdater));
				new GameObject("SwitchCamerasWithAnim", typeof(SwitchCamerasWithAnim));
			});
		}

		static void RegisterMenuPrefabs()
		{
			Engine.RegisterPrefab("MainMenuScreen", () =>
			{
				var screen = Screen<MainMenuScreen>();
				Set(screen.GetComponent<MainMenuScreen>(), "_chestSlotPrefab", Child(screen, "ChestSlot", typeof(ChestSlot), typeof(Tutorial)));
				return screen;
			});
		}
	}
}
