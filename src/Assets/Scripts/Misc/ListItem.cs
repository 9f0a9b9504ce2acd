/*
 * Holds an integer id on a GameObject so that handlers receiving the object can read which entry
 * it represents.
 */
using UnityEngine;

public class ListItem : MonoBehaviour {
	
	public int 	m_Id;
	
	public int Id
	{
		get { return m_Id; }	
		set { m_Id = value; }	
	}
}
