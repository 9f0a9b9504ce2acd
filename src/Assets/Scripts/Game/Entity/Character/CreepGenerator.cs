/*
 * Holds settings for creeps made from a dying creep. Generate returns at once when m_NumSubdivides
 * is zero or less.
 */
using UnityEngine;

public class CreepGenerator : GameEntity 
{
    public Creep.CreepType m_CreepCreated;
    public GameUnitData m_UnitData;
    public int m_NumCreepsCreated = 1;
    public int m_NumSubdivides = 1;
    public float m_StatModifier = 0.5f;
    public float m_ScaleModifier = 0.5f;

    public void Generate(Creep creep, GameEntityFactory factory)
    {
        if (m_NumSubdivides <= 0)
            return;
    }
}
