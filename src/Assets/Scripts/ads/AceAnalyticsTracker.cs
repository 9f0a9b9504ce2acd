/*
 * Keeps one persistent tracker object and passes every analytics call on to each system in its
 * list, in list order. Get finds or creates that instance on demand, and Awake removes later
 * duplicates. Each scene load is reported as a view named after the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class AceAnalyticsTracker : MonoBehaviour {
	public  List<AceAnalytics> m_AnalyticsSystems = new List<AceAnalytics>();
	
	private static AceAnalyticsTracker m_Instance;

    private void Awake() {
        // A second tracker, for example from reloading the scene that holds one, destroys its own
        // object so only the first stays.
        if(null != m_Instance) {
            GameObject.Destroy(this.gameObject);
            return;
        }
        
        m_Instance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    public static AceAnalyticsTracker Get() {
        if(null == m_Instance) {
            m_Instance = GameObject.FindObjectOfType(typeof(AceAnalyticsTracker)) as AceAnalyticsTracker;
            if(null == m_Instance) {
                // When no tracker is in the scene, a copy of the AnalyticsTracker resource is
                // made; if that resource is missing, Get returns null.
                AceAnalyticsTracker prefab = Resources.Load("AnalyticsTracker", typeof(AceAnalyticsTracker)) as AceAnalyticsTracker;
                if(null != prefab) {
                    m_Instance = GameObject.Instantiate(prefab) as AceAnalyticsTracker;
                    GameObject.DontDestroyOnLoad(m_Instance.gameObject);
                }
            }
        }
        
        return m_Instance;
    }
	
	public void SendView(string appScreen)
	{
		// With an empty list, this and every other forwarding method does nothing.
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].SendView(appScreen);
		}
	}

	public void SendEvent(string category, string action, string label)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].SendEvent(category, action, label);
		}
	}
	
	public void SendTiming(string category, long intervalInMilliseconds)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].SendTiming(category, intervalInMilliseconds);
		}
	}
	
	public void SendKey(string key, string value)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].SendKey(key, value);
		}
	}
	
	public void ClearKey(string key)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].ClearKey(key);
		}
	}
	
	public void SetLogLevel(int level)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].SetLogLevel(level);
		}
	}
	
	public void EnableDataSending(bool enable)
	{
		for(int i = 0; i < m_AnalyticsSystems.Count; i++)
		{
			m_AnalyticsSystems[i].EnableDataSending(enable);
		}
	}

	private void OnLevelWasLoaded(int level)
	{
		// Uses the name of the scene just loaded as the screen name.
		SendView(Application.loadedLevelName);
	}
}
