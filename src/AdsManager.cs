using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video ads. The completion callback runs only for an ad watched to its end; an ad that is skipped,
/// fails or is not ready gives nothing.
/// </summary>
public class AdsManager : MonoBehaviour
{
	private const string RewardedPlacement = "rewardedVideo";

	public bool IsReady(string placement)
	{
		return Advertisement.IsReady(placement);
	}

	public void ShowAd(Action onCompleted, string placement = RewardedPlacement)
	{
		if (!Advertisement.IsReady(placement))
		{
			Debug.LogWarning("AdsManager: no ad ready for " + placement);
			return;
		}

		Advertisement.Show(placement, new ShowOptions
		{
			resultCallback = result =>
			{
				if (result == ShowResult.Finished && onCompleted != null)
					onCompleted();
			}
		});
	}
}
