/*
 * An empty MessagePack type; it serializes to an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class TutorialModule_DebugSetStep3
	{
	}
}
