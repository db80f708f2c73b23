using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityEngine;

namespace DesertWars.Tests.Garage
{
	/// <summary>The garage as the player reaches it: the main menu's garage button, then the garage's own buttons.</summary>
	public abstract class GarageTest : GameTest
	{
		/// <summary>Quits and starts again on this machine: the state kept here is what the start loads.</summary>
		protected void RestartInMenu()
		{
			Frames(2);
			Engine.Reset();
			ResetStatics();
			Example.Host.RegisterScenes();
			Example.Host.RegisterPrefabs();
			Log.Clear();
			StartInMenu();
		}

		protected SetupCarScreen OpenGarage()
		{
			Object.FindObjectOfType<MainMenuScreen>().OpenGarage();
			Frames(2);
			return Gui.Get<SetupCarScreen>();
		}

		protected CarSelectScreen OpenCars()
		{
			var screen = OpenGarage().DoChangeCar();
			Frames(2);
			return screen;
		}

		protected WeaponSelectScreen OpenWeapons()
		{
			var screen = OpenGarage().DoChangeMainGun();
			Frames(2);
			return screen;
		}

		/// <summary>Taps the item card of that id on the list.</summary>
		protected void Tap(Component list, string itemId)
		{
			list.GetComponentsInChildren<ItemView>(true).First(i => i.ItemId == itemId).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Frames(1);
		}

		protected static void PressMessageBox(string button)
		{
			Part<UnityEngine.UI.Button>(Object.FindObjectOfType<GenericMessageBoxScreen>(), button).onClick.Invoke();
		}

		protected static CarsModule Cars { get { return Resolve<CarsModule>(); } }
		protected static WeaponsModule Weapons { get { return Resolve<WeaponsModule>(); } }
		protected static MoneyModule Money { get { return Resolve<MoneyModule>(); } }
		protected static UpgradesModule Upgrades { get { return Resolve<UpgradesModule>(); } }
		protected static LordaraLib.SharedLogic.Definitions Defs { get { return Resolve<LordaraLib.SharedLogic.Definitions>(); } }
	}
}
