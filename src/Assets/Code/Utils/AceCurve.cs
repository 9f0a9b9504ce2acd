using UnityEngine;

/// <summary>
/// A smooth curve through its points (Catmull-Rom); FollowCurve moves an object along it over a given time,
/// turning it from each point's rotation to the next.
/// </summary>
public class AceCurve : MonoBehaviour
{
    public Transform[] points;

    private GameObject m_Follower;
    private float m_fFollowTime;
    private float m_fTimePassed;
    private bool m_bFollowing = false;

    public void FollowCurve(GameObject follower, float fFollowTime)
    {
        m_Follower = follower;
        m_fFollowTime = fFollowTime;
        m_fTimePassed = 0.0f;
        m_bFollowing = points.Length > 0;
    }

    void Update()
    {
        if (!m_bFollowing)
        {
            return;
        }

        if (m_Follower == null)
        {
            m_bFollowing = false;
            return;
        }

        m_fTimePassed += Time.deltaTime;
        float t = (m_fFollowTime > 0.0f) ? Mathf.Clamp01(m_fTimePassed / m_fFollowTime) : 1.0f;

        m_Follower.transform.position = GetPosition(t);
        m_Follower.transform.rotation = GetRotation(t);

        if (t >= 1.0f)
        {
            m_bFollowing = false;
        }
    }

    private Vector3 GetPosition(float t)
    {
        int last = points.Length - 1;
        if (last <= 0)
        {
            return points[0].position;
        }

        float fSegment = t * last;
        int i = Mathf.Min((int)fSegment, last - 1);
        float u = fSegment - i;

        Vector3 p0 = points[Mathf.Max(i - 1, 0)].position;
        Vector3 p1 = points[i].position;
        Vector3 p2 = points[i + 1].position;
        Vector3 p3 = points[Mathf.Min(i + 2, last)].position;

        return 0.5f * ((2.0f * p1) + (p2 - p0) * u + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * (u * u) + (3.0f * p1 - p0 - 3.0f * p2 + p3) * (u * u * u));
    }

    private Quaternion GetRotation(float t)
    {
        int last = points.Length - 1;
        if (last <= 0)
        {
            return points[0].rotation;
        }

        float fSegment = t * last;
        int i = Mathf.Min((int)fSegment, last - 1);
        return Quaternion.Slerp(points[i].rotation, points[i + 1].rotation, fSegment - i);
    }
}
