/*
 * Shows Unity Ads interstitials and reports how each one ended through a one-shot callback. Start
 * configures the shared ShowOptions. ShowAd stores the caller's callback before showing, and
 * OnShowResult maps the SDK result to AdResult, calls the callback once and clears it. Separate
 * public callbacks log SDK events, and a completed, unskipped video grants crystals.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AceAdNetwork_UnityAds : AceAdNetwork
{
	private ShowOptions m_ShowOptions = new ShowOptions();

	#region implemented abstract members of AceAdNetwork

	void Awake ()
	{
	}

	public override void Start ()
	{
		// On unsupported platforms the SDK is never initialized and m_ShowOptions gets no result
		// callback.
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize (m_AppKey,false);
			m_ShowOptions.pause = true;
			m_ShowOptions.resultCallback = OnShowResult;
		} else {
			Debug.LogWarning ("Unity Ads Platform not supported");
		}
	}

	public override bool IsInitialized ()
	{
		return Advertisement.isInitialized;
	}

	private void ShowAd (string zoneId, OnFinishedAd onFinishedAd)
	{
		if (Advertisement.isReady (zoneId) && m_ShowOptions != null) {
			m_OnFinishedAd = onFinishedAd;
			Advertisement.Show (zoneId, m_ShowOptions);
		} else {
			Debug.Log ("ad is not ready!!!");
			// When no ad can be shown the caller still hears back at once with Failed, so it is
			// not left waiting.
			if (onFinishedAd != null) {
				onFinishedAd (AdResult.Failed);
			}
		}
	}

	public override void ShowIntersitial (OnFinishedAd onFinishedAd)
	{
		ShowAd (null, onFinishedAd);
	}

	void OnShowResult (ShowResult result)
	{
		AdResult adResult = AdResult.Finished;

		if (m_OnFinishedAd != null) {			
			switch (result) {
			case ShowResult.Failed:
				adResult = AdResult.Failed;
				break;

			case ShowResult.Skipped:
				adResult = AdResult.Skipped;
				break;

			case ShowResult.Finished:
			// Any result other than Failed or Skipped counts as Finished.
			default:
				adResult = AdResult.Finished;
				break;
			}
			m_OnFinishedAd (adResult);
			// Cleared after the call so a later result cannot reach a caller that was already
			// answered.
			m_OnFinishedAd = null;
		}		
	}
	#endregion

	#region Unity Ads Callback Methods
	public void UnityAdsCampaignsAvailable ()
	{
		Debug.Log ("ADS: CAMPAIGNS READY!");
	}

	public void UnityAdsCampaignsFetchFailed ()
	{
		Debug.Log ("ADS: CAMPAIGNS FETCH FAILED!");
	}

	public void UnityAdsShow ()
	{
		Debug.Log ("ADS: SHOW");
	}

	public void UnityAdsHide ()
	{
		Debug.Log ("ADS: HIDE");
	}

	public void UnityAdsVideoCompleted (string rewardItemKey, bool skipped)
	{
		Debug.Log ("ADS: VIDEO COMPLETE : " + rewardItemKey + " - " + skipped);
		do {
		if (!skipped) {
				int count = 0;
				// The reward key must parse as an integer: "25" deposits 25 crystals, and any
				// other key grants nothing.
				if (int.TryParse (rewardItemKey, out count)) {
					Debug.Log ("rewarded: " + count);
                    PersistentData.Get ().DepositCrystals (count);
					PersistentData.Get ().SavePlayerData ();
				}
			}
		} while(false);
	}

	public void UnityAdsVideoStarted ()
	{
		Debug.Log ("ADS: VIDEO STARTED!");
	}
	#endregion
}
