// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.LordaraLib.ServerShared
{
	public sealed class ServerRequestFormatter : StandardFormatter<global::LordaraLib.ServerShared.ServerRequest> { }
}
