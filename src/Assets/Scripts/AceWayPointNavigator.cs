using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks a unit along a list of way points, re-pathing to the same end point when marked dirty.
/// </summary>
public class AceWayPointNavigator
{
    private List<Vector3> m_WayPoints = new List<Vector3>();
    private int m_nCurrentWayPoint = 0;
    private float m_fSpeed = 0.0f;
    private bool m_bIsNavigating = false;
    private bool m_bIsDirty = false;
    private bool m_bLoop = false;

    public AceWayPointNavigator(bool bLoop)
    {
        m_bLoop = bLoop;
    }

    public bool IsNavigating
    {
        get { return m_bIsNavigating; }
    }

    /// <summary>
    /// When set, the path is found again from the unit's position to the end way point on the next update.
    /// </summary>
    public bool IsDirty
    {
        get { return m_bIsDirty; }
        set { m_bIsDirty = value; }
    }

    public Vector3 EndWayPoint
    {
        get { return m_WayPoints.Count > 0 ? m_WayPoints[m_WayPoints.Count - 1] : Vector3.zero; }
    }

    /// <summary>
    /// Takes all the way points of the path to follow.
    /// </summary>
    public void GetAllWayPoints(List<Vector3> wayPoints)
    {
        m_WayPoints.Clear();
        m_WayPoints.AddRange(wayPoints);
        m_nCurrentWayPoint = 0;
    }

    public void StartPath(float fSpeed)
    {
        m_fSpeed = fSpeed;
        m_nCurrentWayPoint = 0;
        StartNavigating();
    }

    public void StartNavigating()
    {
        m_bIsNavigating = m_nCurrentWayPoint < m_WayPoints.Count;
    }

    public void PauseNavigating()
    {
        m_bIsNavigating = false;
    }

    /// <summary>
    /// True if one of the way points still ahead lies in the grid cell of the given position.
    /// </summary>
    public bool ContainsWayPoint(Vector3 position)
    {
        for (int i = m_nCurrentWayPoint; i < m_WayPoints.Count; i++)
        {
            if (Mathf.Abs(m_WayPoints[i].x - position.x) < 0.5f && Mathf.Abs(m_WayPoints[i].z - position.z) < 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    public void Update(GameUnit unit)
    {
        if (m_bIsDirty)
        {
            RecalculatePath(unit);
        }

        if (!m_bIsNavigating)
        {
            return;
        }

        m_fSpeed = unit.MovementSpeed;

        Vector3 position = unit.Transform.position;
        Vector3 startPosition = position;
        float fDistanceLeft = m_fSpeed * Time.deltaTime;

        while (fDistanceLeft > 0.0f && m_bIsNavigating)
        {
            Vector3 toWayPoint = m_WayPoints[m_nCurrentWayPoint] - position;
            float fDistance = toWayPoint.magnitude;
            if (fDistance <= fDistanceLeft)
            {
                position = m_WayPoints[m_nCurrentWayPoint];
                fDistanceLeft -= fDistance;
                m_nCurrentWayPoint++;
                if (m_nCurrentWayPoint >= m_WayPoints.Count)
                {
                    if (m_bLoop)
                    {
                        m_nCurrentWayPoint = 0;
                        break;
                    }
                    m_bIsNavigating = false;
                }
            }
            else
            {
                position += toWayPoint * (fDistanceLeft / fDistance);
                fDistanceLeft = 0.0f;
            }
        }

        unit.Transform.position = position;

        Vector3 direction = position - startPosition;
        direction.y = 0.0f;
        if (direction.sqrMagnitude > 0.0f)
        {
            direction.Normalize();
            unit.Direction = direction;
            unit.TurnTowardsTarget(Mathf.Min(1.0f, unit.TurnRate * Time.deltaTime), direction);
        }
    }

    private void RecalculatePath(GameUnit unit)
    {
        m_bIsDirty = false;
        if (m_WayPoints.Count == 0 || unit.World == null)
        {
            return;
        }

        Creep creep = unit as Creep;
        bool isFlyer = creep != null && creep.IsFlyer;
        List<Vector3> path = unit.World.FindPath(unit.Transform.position, EndWayPoint, isFlyer);
        if (path.Count == 0)
        {
            return;
        }

        //the first point is the centre of the cell the unit stands in, it walks on from where it is
        if (path.Count > 1)
        {
            path.RemoveAt(0);
        }

        bool wasNavigating = m_bIsNavigating;
        GetAllWayPoints(path);
        m_bIsNavigating = wasNavigating;
    }
}
