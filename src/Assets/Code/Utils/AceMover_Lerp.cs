using UnityEngine;

/// <summary>
/// Moves its object to the position and rotation of a target object over a given time.
/// </summary>
public class AceMover_Lerp : MonoBehaviour
{
    public delegate void OnMoveCompleted();

    private Transform m_Target;
    private Vector3 m_StartPosition;
    private Quaternion m_StartRotation;
    private float m_fMoveTime;
    private float m_fTimePassed;
    private bool m_bMoving = false;
    private OnMoveCompleted m_OnMoveCompletedCB;

    public void Move(GameObject target, float fMoveTime, OnMoveCompleted moveCompletedCb)
    {
        m_Target = target.transform;
        m_StartPosition = transform.position;
        m_StartRotation = transform.rotation;
        m_fMoveTime = fMoveTime;
        m_fTimePassed = 0.0f;
        m_OnMoveCompletedCB = moveCompletedCb;
        m_bMoving = true;
    }

    void Update()
    {
        if (!m_bMoving)
        {
            return;
        }

        m_fTimePassed += Time.deltaTime;
        float t = (m_fMoveTime > 0.0f) ? Mathf.Clamp01(m_fTimePassed / m_fMoveTime) : 1.0f;

        transform.position = Vector3.Lerp(m_StartPosition, m_Target.position, t);
        transform.rotation = Quaternion.Slerp(m_StartRotation, m_Target.rotation, t);

        if (t >= 1.0f)
        {
            m_bMoving = false;
            OnMoveCompleted moveCompletedCb = m_OnMoveCompletedCB;
            m_OnMoveCompletedCB = null;
            if (moveCompletedCb != null)
            {
                moveCompletedCb();
            }
        }
    }
}
