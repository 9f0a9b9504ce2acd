using UnityEngine;

/// <summary>
/// Flies its object in an arc from a start position to where a moving target will be, then calls back.
/// </summary>
public class AceArcMovement : MonoBehaviour
{
    public delegate void OnReachedArcEnd(AceArcMovement mover);

    public float m_Speed = 8.0f;        //world units per second over the ground
    public float m_ArcHeight = 2.0f;    //height of the top of the arc over the straight line

    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;
    private float m_fFlightTime;
    private float m_fTimePassed;
    private bool m_bMoving = false;
    private OnReachedArcEnd m_OnReachedArcEndCB;

    public void AddOnReachedArcEndCB(OnReachedArcEnd reachedArcEndCb)
    {
        m_OnReachedArcEndCB += reachedArcEndCb;
    }

    /// <summary>
    /// Starts the flight, leading a target that moves with targetVelocity.
    /// </summary>
    public void Move(Vector3 startPosition, Vector3 targetPosition, Vector3 targetVelocity)
    {
        m_StartPosition = startPosition;

        float fTimeToTarget = (m_Speed > 0.0f) ? (targetPosition - startPosition).magnitude / m_Speed : 0.0f;
        m_EndPosition = targetPosition + targetVelocity * fTimeToTarget;
        m_fFlightTime = (m_Speed > 0.0f) ? (m_EndPosition - startPosition).magnitude / m_Speed : 0.0f;

        m_fTimePassed = 0.0f;
        transform.position = startPosition;
        m_bMoving = true;
    }

    void Update()
    {
        if (!m_bMoving)
        {
            return;
        }

        m_fTimePassed += Time.deltaTime;
        float t = (m_fFlightTime > 0.0f) ? Mathf.Clamp01(m_fTimePassed / m_fFlightTime) : 1.0f;

        Vector3 position = Vector3.Lerp(m_StartPosition, m_EndPosition, t);
        position.y += 4.0f * m_ArcHeight * t * (1.0f - t);

        Vector3 direction = position - transform.position;
        if (direction.sqrMagnitude > 0.0f)
        {
            transform.forward = direction.normalized;
        }
        transform.position = position;

        if (t >= 1.0f)
        {
            m_bMoving = false;
            if (m_OnReachedArcEndCB != null)
            {
                m_OnReachedArcEndCB(this);
            }
        }
    }
}
