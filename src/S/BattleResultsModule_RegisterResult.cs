/*
 * Command pairing a BattleResult with the subscribed flag, each written under its field name as
 * the key.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class BattleResultsModule_RegisterResult
	{
		public BattleResult result;
		public bool subscribed;
	}
}
