using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the level's waves. Each wave of the level settings becomes one creep wave for every portal
/// its creeps come out of; the level starts the first wave and, each time the creeps of a wave are
/// all gone, the next one.
/// </summary>
public class WaveManager : MonoBehaviour
{
    private AceLevelController m_World;
    private List<WaveData> m_WaveSettings = new List<WaveData>();
    private List<AceWayPointPair> m_WayPoints = new List<AceWayPointPair>();
    private List<CreepWave> m_CreepWaves = new List<CreepWave>();
    private int m_nCurrentWave = -1;

    public int NumWaves
    {
        get { return m_WaveSettings.Count; }
    }

    /// <summary>
    /// True once the last wave is started and has spawned all its creeps.
    /// </summary>
    public bool AllWavesSpawned
    {
        get
        {
            return m_nCurrentWave >= NumWaves || (m_nCurrentWave == NumWaves - 1 && IsWaveSpawned(m_nCurrentWave));
        }
    }

    /// <summary>
    /// Creates the creep waves of the level. The creeps follow the level's paths, which the path
    /// manager holds for the waypoints (start and end portals) in their order.
    /// </summary>
    public void Init(List<WaveData> waveSettings, List<AceWayPointPair> wayPoints, AcePathManager pathManager)
    {
        m_World = (AceLevelController)FindObjectOfType(typeof(AceLevelController));
        m_WaveSettings = waveSettings;
        m_WayPoints = wayPoints;
        m_CreepWaves.Clear();
        m_nCurrentWave = -1;

        for (int i = 0; i < m_WaveSettings.Count; i++)
        {
            CreateCreepWaves(i, m_WaveSettings[i]);
        }

        Debug.Log("WaveManager: " + NumWaves + " waves in " + m_CreepWaves.Count + " creep waves");
    }

    public uint GetNumCreepsInWave(int waveIndex)
    {
        if (waveIndex < 0 || waveIndex >= NumWaves)
        {
            return 0;
        }
        return (uint)m_WaveSettings[waveIndex].m_CreepData.Count;
    }

    public void StartSpawning()
    {
        m_nCurrentWave = 0;
        StartWave(m_nCurrentWave);
    }

    public void SpawnNextWave()
    {
        m_nCurrentWave++;
        if (m_nCurrentWave < NumWaves)
        {
            StartWave(m_nCurrentWave);
        }
    }

    void Update()
    {
        if (AceLevelController.IsPaused || AceLevelController.IsSpecialPaused)
        {
            return;
        }

        for (int i = 0; i < m_CreepWaves.Count; i++)
        {
            m_CreepWaves[i].Update();
        }
    }

    private void StartWave(int waveIndex)
    {
        for (int i = 0; i < m_CreepWaves.Count; i++)
        {
            if (m_CreepWaves[i].WaveID == waveIndex)
            {
                m_CreepWaves[i].StartWave();
            }
        }
    }

    private bool IsWaveSpawned(int waveIndex)
    {
        for (int i = 0; i < m_CreepWaves.Count; i++)
        {
            if (m_CreepWaves[i].WaveID == waveIndex && m_CreepWaves[i].Status != AceEntityWave.EntityWaveStatus.Finished)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// One creep wave for each portal of the wave: its creeps in their order, each with its own health
    /// and speed, spawned at the mean of their spawn delays.
    /// </summary>
    private void CreateCreepWaves(int waveIndex, WaveData waveData)
    {
        List<int> portalIds = new List<int>();
        for (int i = 0; i < waveData.m_CreepData.Count; i++)
        {
            if (!portalIds.Contains(waveData.m_CreepData[i].m_SpawnPortalId))
            {
                portalIds.Add(waveData.m_CreepData[i].m_SpawnPortalId);
            }
        }

        for (int p = 0; p < portalIds.Count; p++)
        {
            List<MultiCreepWave.Data> creeps = new List<MultiCreepWave.Data>();
            float totalSpawnDelay = 0f;

            for (int i = 0; i < waveData.m_CreepData.Count; i++)
            {
                CreepData creepData = waveData.m_CreepData[i];
                if (creepData.m_SpawnPortalId != portalIds[p])
                {
                    continue;
                }

                GameUnitData modifiers = new GameUnitData();
                modifiers.m_fHealth = creepData.m_Health;
                modifiers.m_fMovementSpeed = creepData.m_Speed;

                creeps.Add(new MultiCreepWave.Data(creepData.m_Type, 1, modifiers));
                totalSpawnDelay += creepData.m_SpawnDelay;
            }

            MultiCreepWave wave = new MultiCreepWave(creeps, totalSpawnDelay / creeps.Count, waveIndex, m_World, GetPathIndex(portalIds[p]));
            wave.SpawnPortalId = portalIds[p];
            wave.StartSpawningTime = waveData.m_InitialWaveDelay;
            m_CreepWaves.Add(wave);
        }
    }

    /// <summary>
    /// Index of the path that starts at the portal with the id (the level makes a path for each of
    /// its first waypoints).
    /// </summary>
    private int GetPathIndex(int portalId)
    {
        int numPaths = Mathf.Min(m_WayPoints.Count, AceLevelController.MaxStartingAreas);
        for (int i = 0; i < numPaths; i++)
        {
            if (m_WayPoints[i].ID == portalId)
            {
                return i;
            }
        }

        Debug.LogError("No path starts at portal " + portalId + ", its creeps use the first path");
        return 0;
    }
}
