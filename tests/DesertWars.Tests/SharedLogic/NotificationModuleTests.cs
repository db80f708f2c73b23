/*
 * Notifications form a queue. Removing from an empty queue is harmless, GetNotification reads the
 * head without removing it, RemoveNotification drops the head, and the queue is kept across a
 * restart.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using S;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class NotificationModuleTests : SharedLogicTest
	{
		[Fact]
		public void NoticesQueueAndLeaveFromTheHead()
		{
			var notifications = Module<NotificationModule>();
			// Removing from an empty queue leaves it empty, and GetNotification then returns null.
			SharedLogicCommand.NotificationModule.RemoveNotification();
			Assert.Null(notifications.GetNotification());

			SharedLogicCommand.NotificationModule.AddNotification(new NotificationContainer { ContentId = "first" });
			SharedLogicCommand.NotificationModule.AddNotification(new NotificationContainer { ContentId = "second" });
			Assert.Equal(2, notifications.GetNotificationCount());
			Assert.Equal("first", notifications.GetNotification().ContentId);
			Assert.Equal(2, notifications.GetNotificationCount());

			SharedLogicCommand.NotificationModule.RemoveNotification();
			Assert.Equal("second", notifications.GetNotification().ContentId);
			Assert.Equal("second", Restart().GetModule<NotificationModule>().GetNotification().ContentId);
		}
	}
}
