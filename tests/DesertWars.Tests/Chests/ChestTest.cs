using System;
using System.Linq;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars.Tests.Chests
{
	/// <summary>A played player in the main menu, on a clock the test sets; the screens' parts read as the inspector shows them.</summary>
	public abstract class ChestTest : GameTest
	{
		protected static readonly DateTime T0 = new DateTime(2030, 1, 1, 10, 0, 0, DateTimeKind.Utc);

		protected ChestTest()
		{
			StartInMenu();
			At(0);
		}

		/// <summary>Sets the shared clock to T0 plus seconds; it runs on with the real time from there.</summary>
		protected static void At(double seconds)
		{
			Resolve<SharedTime>().SetServerTime(T0.AddSeconds(seconds));
		}

		protected static ChestSlotsModule Slots { get { return Resolve<ChestSlotsModule>(); } }

		protected static MainMenuScreen Menu { get { return UnityEngine.Object.FindObjectOfType<MainMenuScreen>(); } }

		protected static ChestSlot Slot(int id)
		{
			return UnityEngine.Object.FindObjectsOfType<ChestSlot>().Single(s => Part<int>(s, "slotId") == id);
		}

		protected static T Screen<T>() where T : MonoBehaviour
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		protected void Press(object owner, string button)
		{
			Part<Button>(owner, button).onClick.Invoke();
			Frames(2);
		}

		/// <summary>Taps the slot and runs the two frames in which the screen it opens comes up.</summary>
		protected void Tap(int slot)
		{
			Press(Slot(slot), "SlotButton");
		}

		/// <summary>The state the animator plays.</summary>
		protected static string Playing(Animator animator)
		{
			return Part<string>(animator, "m_State");
		}
	}
}
