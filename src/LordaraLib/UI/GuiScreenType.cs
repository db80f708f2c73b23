namespace LordaraLib.UI
{
	/// <summary>
	/// The layer a screen is shown in. Screen: the screens the player moves between (TopScreen, GoBack).
	/// Dialog: modal boxes over them (TopDialog, AnyVisibleDialog). Overlay: panels over everything that are
	/// neither (TopOverlay): the HUD, the stats bar, the tutorial background. The other names are the
	/// spellings the screens use for these three.
	/// </summary>
	public enum GuiScreenType
	{
		Screen,
		Dialog,
		Overlay,

		AvoidsBackgroundFade = Screen,

		POPUP = Dialog,
		Popup = Dialog,
		CenterPopup = Dialog,
		MaxWindow = Dialog,
		Modal = Dialog,
		MatchStatistic = Dialog,
		QuestCompletePopup = Dialog,
		QuestReward = Dialog,
		QuestRewardPopupScreen = Dialog,
		popup_quest_reward = Dialog,
		TokenPacks = Dialog,

		HUD = Overlay,
		Hud = Overlay,
		hud = Overlay,
		Window = Overlay,
		PopupPanel = Overlay,
		ConfirmationPopupPanel = Overlay,
	}
}
