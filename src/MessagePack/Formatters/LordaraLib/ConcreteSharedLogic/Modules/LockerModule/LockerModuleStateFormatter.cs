// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.LordaraLib.ConcreteSharedLogic.Modules.LockerModule
{
	public sealed class LockerModuleStateFormatter : StandardFormatter<global::LordaraLib.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState> { }
}
