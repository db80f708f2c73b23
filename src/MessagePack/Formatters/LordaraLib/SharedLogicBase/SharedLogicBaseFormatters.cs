// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.LordaraLib.SharedLogicBase
{
	public sealed class CommandFormatter : StandardFormatter<global::LordaraLib.SharedLogicBase.Command> { }
	public sealed class CommandBatchFormatter : StandardFormatter<global::LordaraLib.SharedLogicBase.CommandBatch> { }
}
