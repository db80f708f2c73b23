// Stand-in for Advertisement, ShowOptions and ShowResult (Unity Ads, UnityEngine.Advertisements): every placement is
// ready, and a shown ad plays to its end at once: resultCallback gets ShowResult.Finished.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement.Show: " + placementId);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult { Failed, Skipped, Finished }
}
