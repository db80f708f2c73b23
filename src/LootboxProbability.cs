using System.Collections.Generic;
using System.Linq;
using System.Text;
using LordaraLib.Localization;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

/// <summary>
/// The drop rates of a chest: each of its draws (the pool list rows of its tag) takes one reward of its pool by
/// weight; a reward's rate is the chance that an opening gives it at least once.
/// </summary>
public class LootboxProbability : MonoBehaviour
{
	[Dependency] private Definitions _defs;
	[Dependency] private LocalizationData _loc;

	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
	}

	public void ShowInfo(string tag, string name)
	{
		var missChance = new Dictionary<string, float>();
		foreach (var draw in _defs.ChestsRewardPoolListDefs.Where(d => d.Id == tag))
		{
			var pool = _defs.ChestsRewardPoolDefs.Where(p => p.Id == draw.PoolId).ToList();
			float total = pool.Sum(p => p.Weight);
			foreach (var entry in pool)
			{
				float miss;
				if (!missChance.TryGetValue(entry.RewardId, out miss))
					miss = 1f;
				missChance[entry.RewardId] = miss * (1f - entry.Weight / total);
			}
		}

		var text = new StringBuilder();
		foreach (var pair in missChance)
		{
			ChestsRewardDef reward;
			if (!_defs.ChestsRewardDefDict.TryGetValue(pair.Key, out reward))
				continue;
			text.AppendFormat("{0} {1}: {2:0.#}%\n", reward.Amount, RewardName(reward), (1f - pair.Value) * 100f);
		}

		GenericMessageBoxScreen.Show(new GenericMessageBoxDef
		{
			Caption = _loc.Get(name),
			Description = text.ToString().TrimEnd('\n'),
			ButtonALabel = _loc.Get("common_ok")
		});
	}

	private string RewardName(ChestsRewardDef reward)
	{
		if (reward.ItemType != "tokens")
			return _loc.Get(reward.ItemType);
		BaseItem item = _defs.CarDefs.FirstOrDefault(c => c.Id == reward.ItemId);
		if (item == null)
			item = _defs.WeaponDefs.FirstOrDefault(w => w.Id == reward.ItemId);
		return item != null ? _loc.Get(item.Name) : reward.ItemId;
	}
}
