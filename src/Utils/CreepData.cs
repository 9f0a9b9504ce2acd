/*
 * Serializable description of one creep to spawn: its type, health, speed, portal and delay.
 */
using System;
	
[Serializable]
public class CreepData
{
	public Creep.CreepType m_Type;
	public float m_Health;
	public float m_Speed;
	public int m_SpawnPortalId;
	public float m_SpawnDelay = 0.5f;
	
	public CreepData Clone()
	{
		// Copies each field; all of them are value types, so the clone is independent of the
		// original.
		return new CreepData
		{
			m_Type = this.m_Type,
			m_Health = this.m_Health,
			m_Speed = this.m_Speed,
			m_SpawnPortalId = this.m_SpawnPortalId,
			m_SpawnDelay = this.m_SpawnDelay
		};
	}
}
