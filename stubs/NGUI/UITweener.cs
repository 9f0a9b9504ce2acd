// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it moves its factor over duration
// seconds (unscaled, so menus tween while the game is paused) towards 1 (played forward) or 0 (played
// back), samples it each Update, and at the end disables itself and sends callWhenFinished to the
// eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float m_fFactor = 0f;
    float m_fDirection = 1f;

    protected abstract void Sample(float factor);

    void Update()
    {
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        m_fFactor = Mathf.Clamp01(m_fFactor + step * m_fDirection);
        Sample(m_fFactor);

        if ((m_fDirection > 0f && m_fFactor >= 1f) || (m_fDirection < 0f && m_fFactor <= 0f))
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void Play(bool forward)
    {
        m_fDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void Reset()
    {
        m_fFactor = 0f;
        Sample(m_fFactor);
    }
}
