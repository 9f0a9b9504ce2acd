using UnityEngine;

/// <summary>
/// An ad network: shows ads and tells the caller how the ad ended.
/// </summary>
public abstract class AceAdNetwork : MonoBehaviour
{
	public enum AdResult
	{
		Finished,
		Skipped,
		Failed,
	}

	public delegate void OnFinishedAd (AdResult result);

	public string m_AppKey = string.Empty;

	protected string m_UserId = string.Empty;
	protected OnFinishedAd m_OnFinishedAd = null;

	public abstract void Start ();

	public virtual bool IsInitialized ()
	{
		return false;
	}

	/// <summary>
	/// Shows a full screen ad; a network without one answers Failed at once.
	/// </summary>
	public virtual void ShowIntersitial (OnFinishedAd onFinishedAd)
	{
		Debug.Log ("ad network has no interstitial ads");
		if (onFinishedAd != null) {
			onFinishedAd (AdResult.Failed);
		}
	}
}
