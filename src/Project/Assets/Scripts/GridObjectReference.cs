using UnityEngine;

// this script is used to wire specific tiles to the grid object
public class GridObjectReference : MonoBehaviour 
{
    public GridObject m_GridObject;

    void Start()
    {
        // Only logs; the component stays active with a null reference.
        if(m_GridObject == null)
        {
            Debug.LogError( string.Format("GridObjectReference {0} doesn't have a reference set", name) );
        }
    }
}
