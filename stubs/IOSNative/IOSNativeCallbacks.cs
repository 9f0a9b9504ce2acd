// Stand-in for the iOS native plug-in's callback object: the device's answers (sign-in, loaded scores,
// pop-up buttons) come back on a later frame, so Post keeps each answer and this object's Update hands
// them on, in order, on the next frame.
using System.Collections.Generic;
using UnityEngine;

public class IOSNativeCallbacks : MonoBehaviour
{
    static IOSNativeCallbacks s_Instance;

    List<System.Action> m_Pending = new List<System.Action>();

    public static void Post(System.Action answer)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("IOSNativeCallbacks");
            Object.DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<IOSNativeCallbacks>();
        }
        s_Instance.m_Pending.Add(answer);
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
