/*
 * Notification payload wrapped by NotificationModule_AddNotification. Its four fields are keyed by
 * their names.
 */
using LordaraLib.SharedLogic.Modules;
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class NotificationContainer
	{
		public NotificationType Type;
		public string ContentId;
		public int ContentAmount;
		public bool SkipScreenValidation;
	}
}
