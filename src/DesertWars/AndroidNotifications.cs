using System;
using Unity.Notifications.Android;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Local notifications on the device, on the game's one channel; delay is in milliseconds.
	/// </summary>
	public class AndroidNotifications : MonoBehaviour
	{
		private const string ChannelId = "default";

		private void Awake()
		{
			AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(ChannelId, "Notifications", "Game notifications", Importance.Default));
		}

		public void SendNotification(int id, string title, string text, long delay)
		{
			var notification = new AndroidNotification(title, text, DateTime.Now.AddMilliseconds(delay));
			AndroidNotificationCenter.SendNotificationWithExplicitID(notification, ChannelId, id);
		}
	}
}
