/*
 * Empty LockerModule_Unlock command, with no fields to serialize.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class LockerModule_Unlock
	{
	}
}
