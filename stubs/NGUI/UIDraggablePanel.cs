// Stand-in for NGUI's UIDraggablePanel: the scrolled view of a list. Nothing drags it here; ResetPosition
// scrolls it back to where it started.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    bool m_bHasStart;
    Vector3 m_StartPosition;

    void Awake()
    {
        KeepStart();
    }

    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = m_StartPosition;
    }

    void KeepStart()
    {
        if (!m_bHasStart)
        {
            m_StartPosition = transform.localPosition;
            m_bHasStart = true;
        }
    }
}
