using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Chests by tag: a chest's rewards are one draw, by weight, from each pool its tag lists
	/// (ChestsRewardPoolListDefs), granted into money and cards.
	/// </summary>
	public class DesertWarsChestModule : SharedLogicModule<ChestModuleState>
	{
		private readonly Random _random = new Random();

		public DesertWarsChestModule()
		{
			RegisterCommand<S.DesertWarsChestModule_BuyChestByTag, List<ChestsRewardDef>>(c => BuyChestByTag(c.chestTag));
		}

		public ChestDef GetChestByTag(string chestTag)
		{
			return Defs.ChestDefs.Find(c => c.Tag == chestTag);
		}

		/// <summary>Draws the chest's rewards and grants them.</summary>
		public List<ChestsRewardDef> GiveChest(string chestTag)
		{
			var rewards = new List<ChestsRewardDef>();
			foreach (var draw in Defs.ChestsRewardPoolListDefs.Where(d => d.Id == chestTag))
			{
				var pool = Defs.ChestsRewardPoolDefs.Where(p => p.Id == draw.PoolId).ToList();
				var roll = _random.Next(pool.Sum(p => p.Weight));
				foreach (var entry in pool)
				{
					if (roll < entry.Weight)
					{
						rewards.Add(Defs.ChestsRewardDefDict[entry.RewardId]);
						break;
					}
					roll -= entry.Weight;
				}
			}

			var money = GetModule<MoneyModule>();
			foreach (var reward in rewards)
				money.AddReward(reward);
			return rewards;
		}

		/// <summary>Buys the chest for its ImmediatelyOpenCost in hard money; null if there is too little.</summary>
		private List<ChestsRewardDef> BuyChestByTag(string chestTag)
		{
			var chest = GetChestByTag(chestTag);
			if (chest == null || !GetModule<MoneyModule>().TrySpend(chestTag, MoneyType.Hard, chest.ImmediatelyOpenCost))
				return null;
			return GiveChest(chestTag);
		}
	}
}
