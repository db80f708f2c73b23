/*
 * Declares no members; MessagePack would key any member added later by its name.
 */
using MessagePack;

namespace DesertWars
{
	[MessagePackObject(true)]
	public class PushNotificationData
	{
	}
}
