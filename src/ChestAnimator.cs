using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

/// <summary>
/// Opens a chest in front of the player: its rewards are revealed in the RewardsPopupScreen dialog. A chest opened
/// while another one's rewards are still being shown waits until those are collected.
/// </summary>
public class ChestAnimator : MonoBehaviour
{
	[Dependency] private Gui _gui;

	private readonly Queue<KeyValuePair<ChestDef, List<ChestsRewardDef>>> _pending = new Queue<KeyValuePair<ChestDef, List<ChestsRewardDef>>>();
	private bool _showing;

	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
	}

	public void ShowChest(ChestType type, ChestDef def, List<ChestsRewardDef> rewards)
	{
		if (rewards == null || rewards.Count == 0)
			return;
		_pending.Enqueue(new KeyValuePair<ChestDef, List<ChestsRewardDef>>(def, rewards));
		if (!_showing)
			ShowNext();
	}

	public void OnRewardsCollected()
	{
		_showing = false;
		if (_pending.Count > 0)
			ShowNext();
	}

	private void ShowNext()
	{
		var chest = _pending.Dequeue();
		_showing = true;
		_gui.Show<RewardsPopupScreen>(GuiScreenType.Dialog).ShowRewards(chest.Key, chest.Value);
	}
}
