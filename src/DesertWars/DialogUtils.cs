using System;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The game's common message boxes. A box's buttons do what their labels say; a "no" or "OK" just closes it.
	/// </summary>
	public class DialogUtils : MonoBehaviour
	{
		private const string Icon = "message_box_assert";

		[Dependency] private LocalizationData _loc;
		[Dependency] private Gui _gui;
		[Dependency] private MoneyModule _moneyModule;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		/// <summary>Offers to pay the missing soft money with hard money; once paid, onDone runs (the purchase again).</summary>
		public void ConvertHardToSoft(int shortage, Action onDone)
		{
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Icon = Icon,
				Caption = _loc.Get("NotEnough"),
				Description = string.Format(_loc.Get("convert_hard_to_soft"), shortage),
				ButtonALabel = _loc.Get("Yes"),
				ButtonAAction = () =>
				{
					int hardBefore = _moneyModule.Real;
					SharedLogicCommand.MoneyModule.ConvertHardToSoft(shortage);
					if (_moneyModule.Real < hardBefore)
						onDone();
					else
						GoToPremiumShop();
				},
				ButtonBLabel = _loc.Get("common_no")
			});
		}

		/// <summary>As PlayButton's own: not enough hard money; the bank button opens the shop's crystals tab.</summary>
		public void GoToPremiumShop()
		{
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Icon = Icon,
				Description = string.Format(_loc.Get("NotEnoughMoney"), _loc.Get("bank_real_genetiv")),
				ButtonALabel = _loc.Get("common_cancel"),
				ButtonBLabel = _loc.Get("GoToBank"),
				ButtonBAction = () => _gui.Show<PremiumShopScreen>(GuiScreenType.Screen).ShowCrystalsScreen()
			});
		}

		public void ShowUpgradeConflict()
		{
			ShowInfo("upgrade_conflict");
		}

		public void ShowChestConflict()
		{
			ShowInfo("chest_conflict");
		}

		public void WhereToGetWeaponTokensHint()
		{
			ShowInfo("weapon_tokens_hint");
		}

		/// <summary>Asks to buy title for price; only "yes" runs onConfirm.</summary>
		public void ConfirmIngamePurchase(string title, string price, Action onConfirm)
		{
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Caption = title,
				Description = string.Format(_loc.Get("confirm_purchase"), price),
				ButtonALabel = _loc.Get("Yes"),
				ButtonAAction = onConfirm,
				ButtonBLabel = _loc.Get("common_no")
			});
		}

		private void ShowInfo(string descriptionKey)
		{
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef
			{
				Icon = Icon,
				Caption = _loc.Get("attention"),
				Description = _loc.Get(descriptionKey),
				ButtonALabel = _loc.Get("common_ok")
			});
		}
	}
}
