using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.ConcreteSharedLogic.Modules
{
	/// <summary>
	/// Promo codes the profile server accepted, each used once. The server names the gift: the function is a
	/// reward's ItemType ("ingame", "real", "chestMoney", "tokens") and the parameter its amount, "itemId:amount"
	/// for tokens. (Not in LordaraLib.SharedLogic.Modules: SettingsScreen imports that namespace and reaches the
	/// command as PromoModule through SharedLogicCommand.)
	/// </summary>
	public class PromoModule : SharedLogicModule<PromoModuleState>
	{
		public PromoModule()
		{
			RegisterCommand<PromoModule_UsePromo>(c => UsePromo(c.code, c.function, c.parameter));
		}

		private void UsePromo(string code, string function, string parameter)
		{
			if (State.UsedCodes.Contains(code))
				return;
			State.UsedCodes.Add(code);

			var reward = new ChestsRewardDef { Id = code, ItemType = function };
			var parts = (parameter ?? "").Split(':');
			if (parts.Length == 2)
				reward.ItemId = parts[0];
			int.TryParse(parts[parts.Length - 1], out reward.Amount);
			GetModule<MoneyModule>().AddReward(reward);
		}
	}
}
