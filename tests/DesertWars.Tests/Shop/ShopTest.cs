using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Shop
{
	/// <summary>The shop as the player reaches it from the main menu; the message boxes it shows, pressed.</summary>
	public abstract class ShopTest : GameTest
	{
		/// <summary>The shipped definitions as this test wants them (changed before the start).</summary>
		protected static Definitions Defs { get { return Resources.Load<DefinitionsContainer>("DefinitionsContainer").Defs; } }

		/// <summary>A played player in the main menu, once the store has loaded its products.</summary>
		protected void StartShopping()
		{
			StartInMenu();
			Assert.True(Run(() => Resolve<DesertWarsPurchaser>().IsInitialized()));
		}

		/// <summary>The main menu's shop button; runs until the shop has built its cards.</summary>
		protected PremiumShopScreen OpenShop()
		{
			Object.FindObjectOfType<MainMenuScreen>().OpenPremium();
			var shop = Object.FindObjectOfType<PremiumShopScreen>();
			Assert.True(Run(() => Cards<LootboxShopItem>(shop, 1).Length > 0));
			return shop;
		}

		/// <summary>The cards listed on a tab of the shop.</summary>
		protected static T[] Cards<T>(PremiumShopScreen shop, int tab) where T : Component
		{
			var list = shop.tabs[tab].transform.Find("Page/List");
			return list.Cast<Transform>().Select(t => t.GetComponent<T>()).ToArray();
		}

		protected static string Text(Component card, string part)
		{
			return card.transform.Find(part).GetComponent<TMPro.TMP_Text>().text;
		}

		protected static bool Shown(Component card, string part)
		{
			return card.transform.Find(part).gameObject.activeSelf;
		}

		/// <summary>The message box in front: caption and description.</summary>
		protected string Box
		{
			get
			{
				var box = Gui.TopDialog;
				Assert.Equal("GenericMessageBoxScreen", box.name);
				return box.transform.Find("caption").GetComponent<Text>().text + "|" + box.transform.Find("description").GetComponent<Text>().text;
			}
		}

		/// <summary>Presses the message box's first ("A") or second ("B") button.</summary>
		protected void Press(string button)
		{
			Assert.Equal("GenericMessageBoxScreen", Gui.TopDialog.name);
			Gui.TopDialog.transform.Find("button" + button).GetComponent<Button>().onClick.Invoke();
			Frames(1);
		}
	}
}
