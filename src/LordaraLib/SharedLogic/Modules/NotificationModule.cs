using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The queue of notices waiting to be shown, head first.</summary>
	public class NotificationModule : SharedLogicModule<NotificationModuleState>
	{
		public NotificationModule()
		{
			RegisterCommand<NotificationModule_AddNotification>(c => AddNotification(c.notification));
			RegisterCommand<NotificationModule_RemoveNotification>(c => RemoveNotification());
		}

		public int GetNotificationCount()
		{
			return State.Notifications.Count;
		}

		/// <summary>The head of the queue, left in it; null when empty.</summary>
		public NotificationContainer GetNotification()
		{
			return State.Notifications.Count > 0 ? State.Notifications[0] : null;
		}

		private void AddNotification(NotificationContainer notification)
		{
			if (notification != null)
				State.Notifications.Add(notification);
		}

		private void RemoveNotification()
		{
			if (State.Notifications.Count > 0)
				State.Notifications.RemoveAt(0);
		}
	}
}
