/*
 * Empty QuestEventsModule_UpdateEvent command, with no fields on the wire.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class QuestEventsModule_UpdateEvent
	{
	}
}
