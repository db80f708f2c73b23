/*
 * Empty ExperienceModule_DebugSetLevel command, with no fields to serialize.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ExperienceModule_DebugSetLevel
	{
	}
}
