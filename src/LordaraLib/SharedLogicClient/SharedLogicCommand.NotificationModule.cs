/*
 * Client calls that add a notification or remove one, each sending an S command object through
 * CommandProcessor.Process. Both discard the result, which is typed as object.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class NotificationModule
		{
			public static void AddNotification(S.NotificationContainer notification)
			{
				CommandProcessor.Process<object, S.NotificationModule_AddNotification>(new S.NotificationModule_AddNotification { notification = notification });
			}

			public static void RemoveNotification()
			{
				CommandProcessor.Process<object, S.NotificationModule_RemoveNotification>(new S.NotificationModule_RemoveNotification());
			}
		}
	}
}
