/*
 * Declares no members; MessagePack would key any member added later by its name.
 */
using MessagePack;

namespace LordaraLib.ConcreteSharedLogic.Modules.LockerModule
{
	[MessagePackObject(true)]
	public class LockerModuleState
	{
	}
}
