// Stand-in for Analytics and AnalyticsResult (Unity Analytics, UnityEngine.Analytics): custom events are accepted and
// go nowhere; the host can read the ones sent (stand-in only).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// Stand-in only: each custom event sent, by name, with its data.
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}

	public enum AnalyticsResult { Ok }
}
