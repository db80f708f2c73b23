/*
 * Client calls for the money module. Each one builds an S command, copies its arguments into
 * fields of the same names, and returns the bool that CommandProcessor.Process gives back for that
 * command.
 */
using LordaraLib.SharedLogic.Modules;

namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class MoneyModule
		{
			public static bool TryToSpend(MoneyType moneyType, int amount)
			{
				return CommandProcessor.Process<bool, S.MoneyModule_TryToSpend>(new S.MoneyModule_TryToSpend { moneyType = moneyType, amount = amount });
			}

			public static bool ConvertHardToSoft(int softAmount)
			{
				return CommandProcessor.Process<bool, S.MoneyModule_ConvertHardToSoft>(new S.MoneyModule_ConvertHardToSoft { softAmount = softAmount });
			}
		}
	}
}
