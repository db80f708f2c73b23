// Stand-in for Analytics and AnalyticsResult (Unity Analytics, UnityEngine.Analytics): custom events are accepted and
// go nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
	}

	public enum AnalyticsResult { Ok }
}
