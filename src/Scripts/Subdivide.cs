/*
 * Splits a dying creep into smaller, faster copies. DoDyingBehaviour starts SubdivideCoroutine. It
 * spawns m_NumCopiesPerSubdivision creeps along a path from the parent's position, with scaled
 * size, health and speed. Each child with this component gets one fewer split level, so the chain
 * ends at zero.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Creep))]
public class Subdivide : MonoBehaviour
{
    Creep m_Creep;

    AceLevelController m_LevelController;

    public int m_NumSubdivisions = 1;
    public int m_NumCopiesPerSubdivision = 2;
    public float m_TimeBetweenCopySpawns = 0.2f;
    public float m_SubdivisionHealthMultiplier = 0.25f;
    public float m_SubdivisionSpeedMultiplier = 1.25f;

    
    void Start()
    {
        m_Creep = GetComponent<Creep>();
        m_LevelController = FindObjectOfType<AceLevelController>();
    }

    public void DoSubdivide()
    {
        // Zero split levels left means the creep dies without spawning copies.
        if (m_NumSubdivisions == 0) { return; }
        StartCoroutine(SubdivideCoroutine());
    }

    IEnumerator SubdivideCoroutine()
    {
        // Fetches the references again if Start has not set them yet.
        if (m_Creep == null)
        {
            m_Creep = GetComponent<Creep>();
        }
        if (m_LevelController == null)
        {
            m_LevelController = FindObjectOfType<AceLevelController>();
        }

        CreepData data = m_Creep.GetCreepData();
        // Absolute scale, not relative to the parent's. Example: 2 copies gives each one a scale
        // of 0.5.
        Vector3 spawnScale = Vector3.one / m_NumCopiesPerSubdivision;

        // The path is computed once from the parent's position and shared by every copy.
        System.Collections.Generic.List<Vector3> path = AceLevelController.EntityFactory.m_PathFinder.FindPath(m_Creep.Transform.position,
            m_Creep.WPNavigator.EndWayPoint, m_Creep.IsFlyer);

        for (int i = 0; i < m_NumCopiesPerSubdivision; i++)
        {
            Creep newSpawn = AceLevelController.EntityFactory.CreateCreep(m_Creep.m_Type, m_Creep.Transform.position, m_Creep.Transform.rotation, data, path);
            newSpawn.Transform.localScale = spawnScale;

            // Health comes from the creep data (for example, 100 * 0.25 = 25). Speed comes from
            // the parent's MaxSpeed (for example, 4 * 1.25 = 5), so speed increases further at
            // each level.
            newSpawn.MaxHealth = newSpawn.Health = data.m_Health * m_SubdivisionHealthMultiplier;
            newSpawn.MaxSpeed = newSpawn.MovementSpeed = m_Creep.MaxSpeed * m_SubdivisionSpeedMultiplier;
            newSpawn.WPNavigator.StartPath(newSpawn.MovementSpeed);

            Subdivide subdivider = newSpawn.GetComponent<Subdivide>();
            if (subdivider != null)
            {
                // With the default of 1, the children get 0 and do not split again.
                subdivider.m_NumSubdivisions = m_NumSubdivisions - 1;
            }

            // Copies spawn one at a time, m_TimeBetweenCopySpawns apart.
            yield return new WaitForSeconds(m_TimeBetweenCopySpawns);
        }

        m_NumSubdivisions--;
    }

    public void DoDyingBehaviour()
    {
        DoSubdivide();
    }
}
