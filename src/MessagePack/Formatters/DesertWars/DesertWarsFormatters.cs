// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.DesertWars
{
	public sealed class PushNotificationDataFormatter : StandardFormatter<global::DesertWars.PushNotificationData> { }
	public sealed class PushNotificationsCachedFormatter : StandardFormatter<global::DesertWars.PushNotificationsCached> { }
}
