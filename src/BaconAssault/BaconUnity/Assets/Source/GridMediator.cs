/*
 * Provides grid queries for editing and placement on top of an AceGrid. It forwards cell lookup
 * and plane visibility to the grid. It also scans every cell to reveal legal gate or portal
 * positions, and counts start points and star interactables.
 */
using UnityEngine;

public class GridMediator : MonoBehaviour
{
	public AceGrid m_Grid = null;
	
	public GridCell GetCellFromPosition(Vector3 pos)
	{
		return m_Grid.GetCellDataFromPos(pos);
	}
	
	public void ShowCellPlanes(bool show)
	{
		m_Grid.ShowCellPlanes(show);
	}
	
	public int ShowLegalGateCells()
	{
		int numLegal = 0;
		GridCell gc = null;
		for (int rows = 0; rows < m_Grid.NumRows; rows++)
		{
			for (int cols = 0; cols < m_Grid.NumCols; cols++)
			{
				gc = m_Grid.GetCellData(rows, cols);
				
				if (IsGateLegal(gc))
				{
					// Only turns planes on; cells shown by an earlier call stay visible.
					gc.ShowCellPlane(true);
					numLegal++;
				}
			}
		}
		return numLegal;
	}
	
	public int ShowLegalPortalCells()
	{
		int numLegal = 0;
		GridCell gc = null;
		for (int rows = 0; rows < m_Grid.NumRows; rows++)
		{
			for (int cols = 0; cols < m_Grid.NumCols; cols++)
			{
				gc = m_Grid.GetCellData(rows, cols);
				
				// A portal may go on any walkable cell that is neither a start point nor an end
				// point.
				if (gc.IsWalkable && (!gc.IsEndPoint) && (!gc.IsStartPoint))
				{
					gc.ShowCellPlane(true);
					numLegal++;
				}
			}
		}
		return numLegal;
	}
	
	/// <summary>
	/// A gate needs a walkable, prop-free cell with all four neighbours present, so edge cells
	/// never qualify. The cell must also sit in a one-wide corridor: open left and right but
	/// blocked above and below, or the reverse.
	/// </summary>
	private bool IsGateLegal(GridCell cell)
	{
		if (cell == null || (!cell.IsWalkable) || cell.HasProp)
		{
			return false;
		}
		
		GridCell left = m_Grid.GetNeighbor(cell, AceGrid.GridNeighbor.Left);
		GridCell right = m_Grid.GetNeighbor(cell, AceGrid.GridNeighbor.Right);
		GridCell above = m_Grid.GetNeighbor(cell, AceGrid.GridNeighbor.Above);
		GridCell below = m_Grid.GetNeighbor(cell, AceGrid.GridNeighbor.Below);
		
		if (left == null || right == null || above == null || below == null)
		{
			return false;
		}
		
		if ( ( (left.IsWalkable && right.IsWalkable && (!above.IsWalkable) && (!below.IsWalkable) ) || ( (!left.IsWalkable) && (!right.IsWalkable) && above.IsWalkable && below.IsWalkable ) ) )
		{
			return true;
		}
		
		return false;
	}
	
	public int GetNumStartPoints()
	{
		return m_Grid.GetNumCellsWithFlags (GridCell.CellFlags.StartPoint);
	}
	
	public int GetNumStars()
	{
		return GetNumInteractables(Interactable.InteractableType.Star);
	}
	
	private int GetNumInteractables(Interactable.InteractableType type)
	{
		int numRelics = 0;
		GridCell gc = null;
		for (int rows = 0; rows < m_Grid.NumRows; rows++)
		{
			for (int cols = 0; cols < m_Grid.NumCols; cols++)
			{
				gc = m_Grid.GetCellData(rows, cols);
				if (gc.HasProp)
				{
					// Only props are checked; an Interactable on terrain is not counted.
					Interactable interactable = gc.CellProp.GetComponent<Interactable>();
					if (interactable != null && interactable.m_Type == type)
					{
						numRelics++;
					}
				}
			}
		}
		
		return numRelics;
	}
}
