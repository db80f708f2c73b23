using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The matches of this session: each finished match is reported with the session's match and victory counts.
/// </summary>
public class SessionStatistics : MonoBehaviour
{
	private static int _matches;
	private static int _victories;

	public void OnMatchFinished(bool victory)
	{
		_matches++;
		if (victory)
			_victories++;
		Analytics.CustomEvent("session_match_finished", new Dictionary<string, object>
		{
			{ "victory", victory },
			{ "session_matches", _matches },
			{ "session_victories", _victories }
		});
	}
}
