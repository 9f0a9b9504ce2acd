using UnityEngine;

/// <summary>
/// A spawn point and the end point that its creeps walk to, sharing an id (see AceGrid.GetWayPoints).
/// </summary>
public class AceWayPointPair
{
	private int m_nID;
	private Vector3 m_StartPoint;
	private Vector3 m_EndPoint;

	public int ID { get { return m_nID; } }
	public Vector3 StartPoint { get { return m_StartPoint; } }
	public Vector3 EndPoint { get { return m_EndPoint; } }

	public AceWayPointPair( int nID, Vector3 startPoint, Vector3 endPoint )
	{
		m_nID = nID;
		m_StartPoint = startPoint;
		m_EndPoint = endPoint;
	}
}
