using UnityEngine;

/// <summary>
/// An analytics system that AceAnalyticsTracker sends views, events and timings to.
/// </summary>
public abstract class AceAnalytics : MonoBehaviour
{
	protected virtual void Start()
	{
		StartTracking();
	}

	protected abstract void StartTracking();

	public abstract void SendView(string appScreen);

	public abstract void SendEvent(string category, string action, string label);

	public abstract void SendTiming(string category, long intervalInMilliseconds);

	public abstract void SendKey(string key, string value);

	public abstract void ClearKey(string key);

	public abstract void SetLogLevel(int level);

	public abstract void EnableDataSending(bool enable);
}
