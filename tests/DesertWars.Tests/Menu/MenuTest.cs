using System.Reflection;
using LordaraLib.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars.Tests.Menu
{
	/// <summary>The menu as the player sees it: serialized parts read back, buttons pressed, the message box read.</summary>
	public abstract class MenuTest : GameTest
	{
		/// <summary>A played player in the main menu, its screens started.</summary>
		protected void InMenu()
		{
			StartInMenu();
			Frames(1);
		}

		protected static void Press(object screen, string button)
		{
			Part<Button>(screen, button).onClick.Invoke();
		}

		protected static Component Dialog { get { return Gui.TopDialog; } }

		/// <summary>The shown message box's text.</summary>
		protected static string Box { get { return Dialog == null ? null : Text(Dialog, "_description"); } }

		protected static MainMenuScreen Menu { get { return Object.FindObjectOfType<MainMenuScreen>(); } }

		/// <summary>The top-bar overlay (the PlayerStatsOverlay) shown over the menu.</summary>
		protected static PlayerStatsOverlay Bar { get { return Object.FindObjectOfType<PlayerStatsOverlay>(); } }

		/// <summary>A code the profile server accepts, entered on the settings' promo tab and sent.</summary>
		protected void EnterPromo(string code, string function, string parameter)
		{
			if (Dialog != null)
				Press(Dialog, "_buttonA");
			if (function != null)
				Example.Host.Profile.AddPromoCode(code, function, parameter);
			Press(Bar, "_settingsButton");
			Frames(1);
			var settings = (SettingsScreen)Gui.TopOverlay;
			settings.ShowPromoCodesScreen();
			Part<TMP_InputField>(settings, "_promoCode").text = code;
			settings.SendPromocode();
			Run(() => Dialog is GenericMessageBoxScreen);
		}
	}
}
