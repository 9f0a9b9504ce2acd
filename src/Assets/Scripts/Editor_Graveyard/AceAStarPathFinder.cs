using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* over the cells of the level's AceGrid. Walkers go from cell to cell (the 4 axis aligned
/// neighbors) over walkable cells, flyers go straight from start to end.
/// </summary>
public class AceAStarPathFinder : MonoBehaviour
{
	static public Vector3 CellCenterOffset = new Vector3( 0.5f, 0.0f, 0.5f );

	private const int StraightMoveCost = 10;

	public AceGrid m_Grid;

	private List<GridCell> m_OpenList = new List<GridCell>();
	private List<GridCell> m_Neighbors = new List<GridCell>(4);

	private AceGrid Grid
	{
		get
		{
			if( m_Grid == null )
			{
				m_Grid = FindObjectOfType( typeof(AceGrid) ) as AceGrid;
			}
			return m_Grid;
		}
	}

	public bool DoesValidPathExist( Vector3 startPos, Vector3 targetPos, bool isFlyer )
	{
		return FindPath( startPos, targetPos, isFlyer ).Count > 0;
	}

	/// <summary>
	/// Returns the points (cell centers) to walk from startPos to targetPos, or an empty list if no path exists.
	/// </summary>
	public List<Vector3> FindPath( Vector3 startPos, Vector3 targetPos, bool isFlyer )
	{
		List<Vector3> path = new List<Vector3>();

		if( isFlyer )
		{
			path.Add( startPos );
			path.Add( targetPos );
			return path;
		}

		AceGrid grid = Grid;
		if( grid == null )
		{
			Debug.LogError("AceAStarPathFinder has no grid");
			return path;
		}

		GridCell startCell = grid.GetCellDataFromPos( startPos );
		GridCell targetCell = grid.GetCellDataFromPos( targetPos );
		if( startCell == null || targetCell == null )
		{
			return path;
		}

		ResetCells( grid );
		m_OpenList.Clear();

		startCell.GCost = 0;
		startCell.HCost = GetHeuristic( startCell, targetCell );
		m_OpenList.Add( startCell );

		while( m_OpenList.Count > 0 )
		{
			GridCell current = m_OpenList[0];
			for( int i = 1; i < m_OpenList.Count; ++i )
			{
				GridCell cell = m_OpenList[i];
				if( cell.FCost < current.FCost || (cell.FCost == current.FCost && cell.HCost < current.HCost) )
				{
					current = cell;
				}
			}

			if( current == targetCell )
			{
				for( GridCell cell = targetCell; cell != null; cell = cell.Parent )
				{
					path.Insert( 0, grid.GetPosFromCellData( cell ) + CellCenterOffset );
				}
				break;
			}

			m_OpenList.Remove( current );
			current.IsOnClosedList = true;

			m_Neighbors.Clear();
			grid.GetNeighbors( current, m_Neighbors );
			for( int i = 0; i < m_Neighbors.Count; ++i )
			{
				GridCell neighbor = m_Neighbors[i];
				if( neighbor.IsOnClosedList || (!neighbor.IsWalkable && neighbor != targetCell) )
				{
					continue;
				}

				int gCost = current.GCost + StraightMoveCost;
				bool isOpen = m_OpenList.Contains( neighbor );
				if( !isOpen || gCost < neighbor.GCost )
				{
					neighbor.Parent = current;
					neighbor.GCost = gCost;
					neighbor.HCost = GetHeuristic( neighbor, targetCell );
					if( !isOpen )
					{
						m_OpenList.Add( neighbor );
					}
				}
			}
		}

		m_OpenList.Clear();
		return path;
	}

	private int GetHeuristic( GridCell cell, GridCell targetCell )
	{
		return (Mathf.Abs( cell.Row - targetCell.Row ) + Mathf.Abs( cell.Col - targetCell.Col )) * StraightMoveCost;
	}

	private void ResetCells( AceGrid grid )
	{
		for( int row = 0; row < grid.NumRows; ++row )
		{
			for( int col = 0; col < grid.NumCols; ++col )
			{
				GridCell cell = grid.GetCellData( row, col );
				cell.GCost = 0;
				cell.HCost = 0;
				cell.Parent = null;
				cell.IsOnClosedList = false;
			}
		}
	}
}
