/*
 * Keeps a duplicate-free list of placed GridObjects and answers queries over it: a count by
 * display name, and filtered lists of start points, end points or pieces with a given MetaData.
 * Each query scans the whole list, and the list queries return new lists, empty when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridObjectCache
{
    private List <GridObject> m_GridObjects = new List<GridObject>();

    /// <summary>
    /// The Contains check makes repeated adds of one object harmless, at the cost of a linear scan.
    /// </summary>
    public void Add(GridObject go)
    {
        if (m_GridObjects.Contains(go) == false)
        {
            m_GridObjects.Add(go);
        }
    }

    /// <summary>
    /// Removing an object that is not in the list does nothing.
    /// </summary>
    public void Remove(GridObject go)
    {        
        m_GridObjects.Remove(go);
    }

    public int GetNumGridObjects(string displayName)
    {
        int num = 0;
        for(int ii = 0; ii < m_GridObjects.Count; ++ii)
        {
            if(m_GridObjects[ii].DisplayName == displayName)
            {
                num++;
            }
        }
        return num;
    }

    public List<GridObject> GetStartPoints()
    {
        return m_GridObjects.FindAll(
            delegate(GridObject go)
            {
                return go.StartPoint;
            }
        );
    }

    public List<GridObject> GetEndPoints()
    {
        return m_GridObjects.FindAll(
            delegate(GridObject go)
            {
                return go.EndPoint;
            }
        );
    }

    public List<GridObject> GetGridObjects(string metaData)
    {
        return m_GridObjects.FindAll(
            delegate (GridObject go) 
            {
                return go.MetaData == metaData;
            }
        );
    }
    public void Clear()
    {
        m_GridObjects.Clear();
    }
}
