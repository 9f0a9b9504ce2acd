using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The path from a spawn point to its end point, found again when it is marked dirty.
/// Walking paths may have a renderer that shows them while building.
/// </summary>
public class AcePath
{
    private Vector3 m_StartPoint;
    private Vector3 m_EndPoint;
    private AceAStarPathFinder m_PathFinder;
    private bool m_bIsFlyer;
    private bool m_bIsDirty = false;
    private List<Vector3> m_Points = new List<Vector3>();
    private LineRenderer m_Renderer;

    public AcePath(Vector3 startPoint, Vector3 endPoint, AceAStarPathFinder pathFinder, bool isFlyer)
        : this(startPoint, endPoint, pathFinder, isFlyer, null)
    {
    }

    public AcePath(Vector3 startPoint, Vector3 endPoint, AceAStarPathFinder pathFinder, bool isFlyer, LineRenderer pathRenderer)
    {
        m_StartPoint = startPoint;
        m_EndPoint = endPoint;
        m_PathFinder = pathFinder;
        m_bIsFlyer = isFlyer;
        m_Renderer = pathRenderer;

        if (m_Renderer != null)
        {
            m_Renderer.enabled = false;
        }

        CalculatePath();
    }

    public Vector3 StartPoint { get { return m_StartPoint; } }
    public Vector3 EndPoint { get { return m_EndPoint; } }
    public bool IsFlyer { get { return m_bIsFlyer; } }

    public bool IsDirty
    {
        get { return m_bIsDirty; }
        set { m_bIsDirty = value; }
    }

    /// <summary>
    /// True if one of the path's points lies in the grid cell of the given position.
    /// </summary>
    public bool ContainsWayPoint(Vector3 position)
    {
        for (int i = 0; i < m_Points.Count; i++)
        {
            if (Mathf.Abs(m_Points[i].x - position.x) < 0.5f && Mathf.Abs(m_Points[i].z - position.z) < 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    public void CalculatePath()
    {
        m_Points = m_PathFinder.FindPath(m_StartPoint, m_EndPoint, m_bIsFlyer);
        m_bIsDirty = false;

        if (m_Renderer != null)
        {
            m_Renderer.SetVertexCount(m_Points.Count);
            for (int i = 0; i < m_Points.Count; i++)
            {
                m_Renderer.SetPosition(i, m_Points[i]);
            }
        }
    }

    public void ShowPath(bool show)
    {
        if (m_Renderer != null)
        {
            m_Renderer.enabled = show;
        }
    }
}
