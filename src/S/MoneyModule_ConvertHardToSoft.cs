/*
 * Command built by SharedLogicCommand.MoneyModule.ConvertHardToSoft. Its softAmount is keyed by
 * the field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class MoneyModule_ConvertHardToSoft
	{
		public int softAmount;
	}
}
