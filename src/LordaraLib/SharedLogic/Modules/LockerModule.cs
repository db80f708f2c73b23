/*
 * The state type is named in full because it lives in ConcreteSharedLogic, not in this namespace.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class LockerModule : SharedLogicModule<LordaraLib.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState>
	{
	}
}
