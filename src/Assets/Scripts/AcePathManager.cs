using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the level's walking and flying paths and finds dirty ones again.
/// </summary>
public class AcePathManager : MonoBehaviour
{
    public bool m_ShowPaths = false;
    public LineRenderer m_PathRendererPrefab;

    private List<AcePath> m_WalkingPaths = new List<AcePath>();
    private List<AcePath> m_FlyingPaths = new List<AcePath>();

    public List<AcePath> WalkingPaths { get { return m_WalkingPaths; } }
    public List<AcePath> FlyingPaths { get { return m_FlyingPaths; } }

    public void AddPath(AcePath path)
    {
        if (path.IsFlyer)
        {
            m_FlyingPaths.Add(path);
        }
        else
        {
            m_WalkingPaths.Add(path);
        }
    }

    public AcePath GetPathByIndex(int index, bool isFlyer)
    {
        List<AcePath> paths = isFlyer ? m_FlyingPaths : m_WalkingPaths;
        if (index < 0 || index >= paths.Count)
        {
            return null;
        }
        return paths[index];
    }

    public LineRenderer CreatePathRenderer()
    {
        LineRenderer pathRenderer = null;
        if (m_PathRendererPrefab != null)
        {
            pathRenderer = (LineRenderer)Instantiate(m_PathRendererPrefab);
        }
        else
        {
            GameObject obj = new GameObject("Path Renderer");
            pathRenderer = obj.AddComponent<LineRenderer>();
        }
        pathRenderer.transform.parent = transform;
        return pathRenderer;
    }

    public void ShowPaths(bool show)
    {
        for (int i = 0; i < m_WalkingPaths.Count; i++)
        {
            m_WalkingPaths[i].ShowPath(show);
        }
        for (int i = 0; i < m_FlyingPaths.Count; i++)
        {
            m_FlyingPaths[i].ShowPath(show);
        }
    }

    public void SetWalkingPathsDirty(bool dirty)
    {
        for (int i = 0; i < m_WalkingPaths.Count; i++)
        {
            m_WalkingPaths[i].IsDirty = dirty;
        }
    }

    public void SetFlyingPathsDirty(bool dirty)
    {
        for (int i = 0; i < m_FlyingPaths.Count; i++)
        {
            m_FlyingPaths[i].IsDirty = dirty;
        }
    }

    /// <summary>
    /// Finds again the dirty paths, or all of them when forced.
    /// </summary>
    public void CheckForDirtyPathes(bool forceRecalculation)
    {
        CheckForDirtyPathes(m_WalkingPaths, forceRecalculation);
        CheckForDirtyPathes(m_FlyingPaths, forceRecalculation);
    }

    /// <summary>
    /// Finds again the walking paths that go over the modified position, the dirty paths, or all of them when forced.
    /// </summary>
    public void CheckForDirtyPathes(Vector3 modifiedPosition, bool forceRecalculation)
    {
        for (int i = 0; i < m_WalkingPaths.Count; i++)
        {
            if (m_WalkingPaths[i].ContainsWayPoint(modifiedPosition))
            {
                m_WalkingPaths[i].IsDirty = true;
            }
        }
        CheckForDirtyPathes(forceRecalculation);
    }

    private void CheckForDirtyPathes(List<AcePath> paths, bool forceRecalculation)
    {
        for (int i = 0; i < paths.Count; i++)
        {
            if (forceRecalculation || paths[i].IsDirty)
            {
                paths[i].CalculatePath();
            }
        }
    }

    void Update()
    {
        CheckForDirtyPathes(false);
    }
}
