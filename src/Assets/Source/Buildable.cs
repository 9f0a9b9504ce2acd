/*
 * Unity component whose nested BuildableData records a footprint: starting row and column, plus
 * how many rows and columns it spans.
 */
using UnityEngine;

public class Buildable : MonoBehaviour
{
	public class BuildableData
	{
		public GameObject m_Object;
		public int m_nRow;
		public int m_nRowsOccupied;
		public int m_nCol;
		public int m_nColsOccupied;
		
		public BuildableData(int nRowsOccupied, int nColsOccupied)
		{
			m_Object = null;
			m_nRow = 0;
			m_nCol = 0;
			m_nRowsOccupied = nRowsOccupied;
			m_nColsOccupied = nColsOccupied;
		}
	}
}
