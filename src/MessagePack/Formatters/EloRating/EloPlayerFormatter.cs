// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.EloRating
{
	public sealed class EloPlayerFormatter : StandardFormatter<global::EloRating.EloPlayer> { }
}
