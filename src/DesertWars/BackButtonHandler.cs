using System;
using LordaraLib.Localization;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Leaving a battle. The dialog offers the way back to the menu or out of the game, and a tap outside it goes on
	/// with the battle; OnExitToMenu and OnExitGame are raised before the battle is left.
	/// </summary>
	public static class BackButtonHandler
	{
		public static event Action OnExitToMenu;
		public static event Action OnExitGame;

		public static void ExitToMenuDialog()
		{
			var loc = ContainerHolder.Container.Resolve<LocalizationData>();
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Icon = "message_box_assert",
				Caption = loc.Get("ReturnToMenu"),
				Description = loc.Get("exit_battle_confirm"),
				ButtonALabel = loc.Get("ReturnToMenu"),
				ButtonAAction = ExitToMainMenuNow,
				ButtonBLabel = loc.Get("Exit"),
				ButtonBAction = ExitGame,
				TapAnywhereAction = () => { }
			});
		}

		public static void ExitToMainMenuNow()
		{
			if (OnExitToMenu != null)
				OnExitToMenu();
			ContainerHolder.Container.Resolve<MenuInitializer>().GotoMainMenu(false);
		}

		private static void ExitGame()
		{
			if (OnExitGame != null)
				OnExitGame();
			Application.Quit();
		}
	}
}
