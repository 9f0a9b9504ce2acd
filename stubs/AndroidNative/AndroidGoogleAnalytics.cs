// Stand-in for the Android native plug-in's AndroidGoogleAnalytics: nothing is sent; each hit that would
// go to Google Analytics is printed once tracking has started, with the keys set for the session
// (marked "dry run" while data sending is off; not printed at log level ERROR, which logs errors only).
using System.Collections.Generic;
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    bool m_bTracking;
    bool m_bDryRun;
    GPLogLevel m_LogLevel = GPLogLevel.WARNING;
    Dictionary<string, string> m_Keys = new Dictionary<string, string>();

    public void StartTracking()
    {
        m_bTracking = true;
    }

    public void SendView(string appScreen)
    {
        Send("view " + appScreen);
    }

    public void SendEvent(string category, string action, string label)
    {
        Send("event " + category + "/" + action + "/" + label);
    }

    public void SendTiming(string category, long intervalInMilliseconds)
    {
        Send("timing " + category + " " + intervalInMilliseconds + "ms");
    }

    public void SetKey(string key, string value)
    {
        m_Keys[key] = value;
    }

    public void ClearKey(string key)
    {
        m_Keys.Remove(key);
    }

    public void SetLogLevel(GPLogLevel level)
    {
        m_LogLevel = level;
    }

    public void SetDryRun(bool dryRun)
    {
        m_bDryRun = dryRun;
    }

    void Send(string hit)
    {
        if (!m_bTracking || m_LogLevel == GPLogLevel.ERROR)
        {
            return;
        }
        string keys = string.Empty;
        foreach (KeyValuePair<string, string> pair in m_Keys)
        {
            keys += " " + pair.Key + "=" + pair.Value;
        }
        Debug.Log("[Google Analytics" + (m_bDryRun ? ", dry run" : string.Empty) + "] " + hit + keys);
    }
}
