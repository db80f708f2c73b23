/*
 * Empty command that SharedLogicCommand.NotificationModule.RemoveNotification sends, with no
 * fields.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class NotificationModule_RemoveNotification
	{
	}
}
