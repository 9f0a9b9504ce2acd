using UnityEngine;

/// <summary>
/// Turns its object to the given euler angles over a given time.
/// </summary>
public class AceRotator_Lerp : MonoBehaviour
{
    public delegate void OnRotateCompleted();

    private Quaternion m_StartRotation;
    private Quaternion m_TargetRotation;
    private float m_fRotateTime;
    private float m_fTimePassed;
    private bool m_bRotating = false;
    private OnRotateCompleted m_OnRotateCompletedCB;

    public void Rotate(Vector3 eulerAngles, float fRotateTime, OnRotateCompleted rotateCompletedCb)
    {
        m_StartRotation = transform.rotation;
        m_TargetRotation = Quaternion.Euler(eulerAngles);
        m_fRotateTime = fRotateTime;
        m_fTimePassed = 0.0f;
        m_OnRotateCompletedCB = rotateCompletedCb;
        m_bRotating = true;
    }

    void Update()
    {
        if (!m_bRotating)
        {
            return;
        }

        m_fTimePassed += Time.deltaTime;
        float t = (m_fRotateTime > 0.0f) ? Mathf.Clamp01(m_fTimePassed / m_fRotateTime) : 1.0f;

        transform.rotation = Quaternion.Slerp(m_StartRotation, m_TargetRotation, t);

        if (t >= 1.0f)
        {
            m_bRotating = false;
            OnRotateCompleted rotateCompletedCb = m_OnRotateCompletedCB;
            m_OnRotateCompletedCB = null;
            if (rotateCompletedCb != null)
            {
                rotateCompletedCb();
            }
        }
    }
}
