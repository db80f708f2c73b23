/*
 * Command built by SharedLogicCommand.MoneyModule.TryToSpend, pairing a MoneyType with an integer
 * amount.
 */
using LordaraLib.SharedLogic.Modules;
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class MoneyModule_TryToSpend
	{
		public MoneyType moneyType;
		public int amount;
	}
}
