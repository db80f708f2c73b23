/*
 * Command holding a single subscribed flag, which is written under the key subscribed.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class BattleResultsModule_GivePremiumAccountBonus
	{
		public bool subscribed;
	}
}
