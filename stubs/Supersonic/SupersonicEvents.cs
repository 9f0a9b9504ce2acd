// Stand-in for the Supersonic ad SDK's SupersonicEvents: the SDK's answers as static events, raised from
// this object's Update on the frame after the call that caused them.
using System.Collections.Generic;
using UnityEngine;

public class SupersonicEvents : MonoBehaviour
{
    public static event System.Action onISInitSuccessEvent;
    public static event System.Action<string> onISInitFailEvent;
    public static event System.Action<Dictionary<string, object>> onRVInitSuccessEvent;
    public static event System.Action<string> onRVInitFailEvent;
    public static event System.Action onRVNoMoreOffersEvent;
    public static event System.Action<int> onRVAdCreditedEvent;

    static SupersonicEvents s_Instance;

    List<System.Action> m_Pending = new List<System.Action>();

    public static void Post(System.Action answer)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("SupersonicEvents");
            Object.DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<SupersonicEvents>();
        }
        s_Instance.m_Pending.Add(answer);
    }

    public static void RaiseRVInitSuccess(Dictionary<string, object> info)
    {
        if (onRVInitSuccessEvent != null)
        {
            onRVInitSuccessEvent(info);
        }
    }

    public static void RaiseRVInitFail(string description)
    {
        if (onRVInitFailEvent != null)
        {
            onRVInitFailEvent(description);
        }
    }

    void Update()
    {
        List<System.Action> answers = m_Pending;
        m_Pending = new List<System.Action>();
        for (int i = 0; i < answers.Count; i++)
        {
            answers[i]();
        }
    }
}
