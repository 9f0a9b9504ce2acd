/*
 * Limits a tower to creeps standing in the same grid row or column as the tower's cell, adding
 * that test both when picking targets and when deciding a target is lost. Start also records the
 * grid cells along the four straight lines out from the tower in AttackCells.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindTargetBehaviour_Beam : FindTargetBehaviour {
	GridCell m_DragonCell;
	List<GridCell> m_AttackCells = new List<GridCell>();
	AceGrid m_Grid;
	Vector3 m_Rotation = new Vector3();
	
	public List<GridCell> AttackCells
	{
		get { return m_AttackCells; }
	}
	
	public override void Start()
	{
		
		base.Start();
		
		m_Grid = m_Tower.World.m_Grid;

		m_DragonCell = m_Grid.GetCellDataFromPos(transform.position);
		
		GridCell data = null;
		
		// Checks offsets 1 to ceil(AttackRange) minus 1 in each direction: AttackRange 3.2 gives
		// offsets 1 to 3, or up to 12 cells, with fewer at grid edges where GetCellData returns
		// null.
		int numCheck = Mathf.CeilToInt(m_Tower.AttackRange);
		
		
		for(int i = 1; i < numCheck; i++)
		{
			data = m_Grid.GetCellData(m_DragonCell.Row + i, m_DragonCell.Col);
			if(data != null)
			{
				m_AttackCells.Add(data);
			}
			
			data = m_Grid.GetCellData(m_DragonCell.Row - i, m_DragonCell.Col);
			if(data != null)
			{
				m_AttackCells.Add(data);
			}
			
			data = m_Grid.GetCellData(m_DragonCell.Row, m_DragonCell.Col + i);
			if(data != null)
			{
				m_AttackCells.Add(data);
			}
			
			data = m_Grid.GetCellData(m_DragonCell.Row, m_DragonCell.Col - i);
			if(data != null)
			{
				m_AttackCells.Add(data);
			}
		}
	
		
	}
	
	public override bool IsCreepTargetable(Creep creep)
	{
		return base.IsCreepTargetable(creep) && IsCreepAligned(creep, true);
	}
	
	protected override bool IsTargetLost(Creep creep)
	{
		return base.IsTargetLost(creep) || !IsCreepAligned(creep, false);
	}
	
	public bool CanCreepBeAttacked(Creep creep)
	{
		return IsCreepTargetable(creep) && IsCreepAligned(creep, false);
	}
	
	/// <summary>
	/// Besides testing, this rotates the tower to face the creep's line. In the same row, Y is -90
	/// when the creep's column is lower and 90 otherwise; in the same column, Y is 180 when its row
	/// is lower and 0 otherwise. A creep in the tower's own cell takes the row case.
	/// </summary>
	bool IsCreepAligned(Creep creep, bool turnTowardsTarget)
	{
		bool isAligned = false;
		int row = 0;
		int col = 0;
		
		m_Tower.World.m_Grid.GetRowColFromPos(creep.Transform.position, ref row, ref col);
		if(m_DragonCell.Row == row)
		{
			isAligned = true;
			
			m_Rotation.y = m_DragonCell.Col > col? -90 : 90;
			
			
		}
		else if(m_DragonCell.Col == col)
		{
			isAligned = true;
			m_Rotation.y = m_DragonCell.Row > row? 180 : 0;
			
		}
		
		if(isAligned)
		{
			m_Tower.Transform.rotation = Quaternion.identity;
			m_Tower.Transform.Rotate(m_Rotation);
		}
		
		
		return isAligned;
	}
}
