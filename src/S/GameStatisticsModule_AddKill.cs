/*
 * Empty GameStatisticsModule_AddKill command, with no fields on the wire.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class GameStatisticsModule_AddKill
	{
	}
}
