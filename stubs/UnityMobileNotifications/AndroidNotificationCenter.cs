// Stand-in for AndroidNotificationCenter, AndroidNotificationChannel, AndroidNotification and Importance (Unity Mobile
// Notifications, Unity.Notifications.Android): local notifications are accepted and never shown (the app has no device
// tray); sending to a channel that was not registered is an error, as on the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
	public static class AndroidNotificationCenter
	{
		static readonly HashSet<string> s_Channels = new HashSet<string>();

		public static void RegisterNotificationChannel(AndroidNotificationChannel channel) { s_Channels.Add(channel.Id); }

		public static void SendNotificationWithExplicitID(AndroidNotification notification, string channelId, int id)
		{
			if (!s_Channels.Contains(channelId))
				Debug.LogError("AndroidNotificationCenter: no channel " + channelId);
		}
	}

	public struct AndroidNotificationChannel
	{
		public AndroidNotificationChannel(string id, string name, string description, Importance importance)
		{
			Id = id;
			Name = name;
			Description = description;
			Importance = importance;
		}

		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public Importance Importance { get; set; }
	}

	public struct AndroidNotification
	{
		public AndroidNotification(string title, string text, DateTime fireTime)
		{
			Title = title;
			Text = text;
			FireTime = fireTime;
		}

		public string Title { get; set; }
		public string Text { get; set; }
		public DateTime FireTime { get; set; }
	}

	public enum Importance { Default = 3 }
}
