/*
 * A new state starts with an empty notification list rather than null, and the list is keyed by
 * its member name.
 */
using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class NotificationModuleState
	{
		/// <summary>The queue, head first.</summary>
		public List<S.NotificationContainer> Notifications = new List<S.NotificationContainer>();
	}
}
