using UnityEngine;

/// <summary>
/// A portal on the grid where creeps come in (start point) or leave (end point).
/// Its colour is its id, shared by the start and the end portal of one path.
/// </summary>
public class SpawnLocation : MonoBehaviour
{
    private int m_ID = -1;
    private GridObject m_GridObject;

    private GridObject GridObj
    {
        get
        {
            if (m_GridObject == null)
            {
                m_GridObject = GetComponent<GridObject>();
            }
            return m_GridObject;
        }
    }

    public int ID
    {
        get
        {
            if (m_ID == -1 && GridObj != null)
            {
                m_ID = GridObj.GetID();
            }
            return m_ID;
        }
    }

    public bool IsStartPoint
    {
        get { return GridObj != null && GridObj.StartPoint; }
    }

    /// <summary>
    /// Gives the portal its colour: its id, the grid object's meta data and the mesh of that colour.
    /// </summary>
    public void SetColor(SpawnLocationController.SpawnLocationColors color)
    {
        m_ID = (int)color;

        if (GridObj != null)
        {
            GridObj.SetMetaData(color.ToString());
            GridObj.ChangeMesh(GridObj.MetaData);
        }
    }
}
