using System;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Three slots of cards for money, each bought once; a day after a refresh the shop may draw new cards.
	/// </summary>
	public class TokenShopModule : SharedLogicModule<TokenShopState>
	{
		private const int SlotCount = 3;
		private static readonly TimeSpan RefreshPeriod = TimeSpan.FromDays(1);

		public readonly ModuleEvent OnTokenShopRefreshed = new ModuleEvent();

		public TokenShopModule()
		{
			RegisterCommand<TokenShopModule_BuyCardInSlot>(c => BuyCardInSlot(c.slotId));
			RegisterCommand<TokenShopModule_RefreshShop>(c => RefreshShop());
		}

		public bool CanRefresh(DateTime now)
		{
			return now.Ticks >= State.NextRefreshTime;
		}

		/// <summary>The time until the next refresh, zero when it is due.</summary>
		public TimeSpan RemainingTime(DateTime now)
		{
			return CanRefresh(now) ? TimeSpan.Zero : new TimeSpan(State.NextRefreshTime - now.Ticks);
		}

		public TokenShopSlot GetItemInSlot(int slot)
		{
			return State.Slots[slot];
		}

		/// <summary>A new player's shop holds the first items in order, due for a refresh.</summary>
		protected override void MakeDefaultState()
		{
			var defs = Defs.TokenShopItemDefs;
			State.Slots = new TokenShopSlot[SlotCount];
			for (int i = 0; i < SlotCount; i++)
				State.Slots[i] = new TokenShopSlot { ItemDefId = defs[i % defs.Count].Id };
		}

		private void RefreshShop()
		{
			if (!CanRefresh(CommandTime))
				return;

			var random = new Random(unchecked((int)CommandTime.Ticks));
			var drawn = Defs.TokenShopItemDefs.OrderBy(d => random.Next()).ToList();
			for (int i = 0; i < SlotCount; i++)
				State.Slots[i] = new TokenShopSlot { ItemDefId = drawn[i % drawn.Count].Id };
			State.NextRefreshTime = (CommandTime + RefreshPeriod).Ticks;
			OnTokenShopRefreshed.Invoke();
		}

		/// <summary>Pays the slot's price (OnOutOfMoney names its def id when short) and gives its cards.</summary>
		private void BuyCardInSlot(int slot)
		{
			if (slot < 0 || slot >= State.Slots.Length || State.Slots[slot].IsBought)
				return;

			var def = Defs.TokenShopItemDefDict[State.Slots[slot].ItemDefId];
			var money = GetModule<MoneyModule>();
			if (!money.TrySpend(def.Id, def.Currency, def.Price))
				return;

			money.AddTokens(def.ItemId, def.Amount);
			State.Slots[slot].IsBought = true;
			OnTokenShopRefreshed.Invoke();
		}
	}
}
