/*
 * A switch that, when turned on, calls a named method on a target object with SendMessage and
 * centers the RTS camera on that target. OnSetConnection sets the target and points the call at
 * OpenPath.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    public enum SwitchState
    {
        Off,
        On,
    };

    public Animator m_Animator;

    public string   m_OnAnimName = "On";
    public string   m_OffAnimName = "Off";

    public GameObject   m_SwitchTarget;
    public string       m_SwitchTargetFunction = string.Empty;

    public void TurnOn()
    {
        // Nothing happens unless both a target and a method name are set.
        if (m_SwitchTarget != null && !string.IsNullOrEmpty(m_SwitchTargetFunction))
        {
            Debug.Log(m_SwitchTarget.name + " " + m_SwitchTargetFunction);
            m_SwitchTarget.SendMessage(m_SwitchTargetFunction);

            AceRTSCamera camera = FindObjectOfType<AceRTSCamera>();
            if (camera != null)
            {
                camera.CenterPointOnScreen(m_SwitchTarget.transform.position);
            }
        }
    }

    public void SetSwitchTarget(GameObject go, string functionName)
    {
        m_SwitchTarget = go;
        m_SwitchTargetFunction = functionName;
    }

    void OnSetConnection(GameObject go)
    {
        // Every connection made this way calls OpenPath on the connected object.
        SetSwitchTarget(go, "OpenPath");
    }
}
