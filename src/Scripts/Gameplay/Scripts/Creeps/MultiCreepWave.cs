/*
 * A creep wave made of groups spawned one after another, each with a creep type, a count and
 * optional modifiers. CreepType and CreepModifiers report the current group. AllCreepsSpawned
 * moves to the next group and resets the created count once the current group's count has been
 * reached.
 */
using System.Collections.Generic;

public class MultiCreepWave : CreepWave
{
	public struct Data
	{
		public Creep.CreepType m_Type;
		public uint m_nNumEntities;
		public GameUnitData m_CreepModifiers;

		public Data(Creep.CreepType type, uint nNumEntities)
		{
			m_Type = type;
			m_nNumEntities = nNumEntities;
			m_CreepModifiers = null;
		}
		
		public Data(Creep.CreepType type, uint nNumEntities, GameUnitData creepModifiers)
		{
			m_Type = type;
			m_nNumEntities = nNumEntities;
			m_CreepModifiers = creepModifiers;
		}
	}
	
	private int m_nCurrentDataIndex = 0;
	private List<Data> m_Data = new List<Data>();
	
	public MultiCreepWave (List<Data> data, float fTimeBetweenCreepsInSecs, int waveID, AceLevelController world, int pathIndex) : base(fTimeBetweenCreepsInSecs, waveID, world, pathIndex)
	{
		m_Data.AddRange (data);
		
		for (int i = 0; i < data.Count; ++i)
		{
			// The wave's total entity count is the sum over all groups.
			m_nNumEntities += data[i].m_nNumEntities;
		}
	}

	protected override Creep.CreepType CreepType
	{
		get { return m_Data[m_nCurrentDataIndex].m_Type; }
	}
	
	protected override GameUnitData CreepModifiers
	{
		get { return m_Data[m_nCurrentDataIndex].m_CreepModifiers; }
	}
	
	protected override bool AllCreepsSpawned()
	{
		// With groups of 3 and 2: after 3 creeps the index moves to 1, the count resets and false
		// is returned; after 2 more the index reaches 2, the list's count, and true is returned.
		if (m_NumCreepsCreated >= m_Data[m_nCurrentDataIndex].m_nNumEntities)
		{
			if (++m_nCurrentDataIndex < m_Data.Count)
			{
				m_NumCreepsCreated = 0;
			}
			else
			{
				return true;
			}
		}
		
		return false;
	}
}
