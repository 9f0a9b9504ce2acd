/*
 * Forwards each analytics call unchanged to the Android Google Analytics singleton, apart from the
 * two conversions noted below.
 */
using UnityEngine;

public class AceAnalytics_Google : AceAnalytics
{
	protected override void StartTracking()
	{
        SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();
    }
	
	public override void SendView(string appScreen) 
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendView(appScreen);
	}

	public override void SendEvent(string category, string action, string label) 
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent(category, action, label);
	}
	
	public override void SendTiming(string category, long intervalInMilliseconds) 
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendTiming(category, intervalInMilliseconds);
	}
	
	public override void SendKey(string key, string value) 
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.SetKey(key, value);
	}
	
	public override void ClearKey(string key)
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.ClearKey(key);
	}
	
	public override void SetLogLevel(int level) 
	{
		// The integer is cast straight to GPLogLevel, so callers must pass a value that enum
		// defines.
		SA_Singleton<AndroidGoogleAnalytics>.instance.SetLogLevel((GPLogLevel)level);
	}
	
	public override void EnableDataSending(bool enable) 
	{
		// Inverted into the dry-run flag: enable true turns dry run off so data is sent, and false
		// turns dry run on so hits are not sent.
		SA_Singleton<AndroidGoogleAnalytics>.instance.SetDryRun(!enable);
	}
}
