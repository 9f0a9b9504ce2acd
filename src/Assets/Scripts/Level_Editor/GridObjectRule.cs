/*
 * MonoBehaviour base whose ApplyRule does nothing unless a subclass overrides it.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GridObjectRule : MonoBehaviour 
{
    void Start () 
    {
	}

    public virtual void ApplyRule(GridCell targetCell, LevelEditor levelEditor)
    {

    }
}
