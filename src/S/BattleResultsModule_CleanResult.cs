/*
 * Empty BattleResultsModule_CleanResult command. It has no fields, so it serializes as an empty
 * map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class BattleResultsModule_CleanResult
	{
	}
}
