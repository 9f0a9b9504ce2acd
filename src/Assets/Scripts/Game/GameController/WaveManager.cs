using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the level's waves. Each wave of the level settings becomes one creep wave for every portal
/// its creeps come out of; the level starts the first wave and, each time the creeps of a wave are
/// all gone, the next one. The waves' stories are shown at their times.
/// </summary>
public class WaveManager : MonoBehaviour
{
    private AceLevelController m_World;
    private List<WaveData> m_WaveSettings = new List<WaveData>();
    private List<AceWayPointPair> m_WayPoints = new List<AceWayPointPair>();
    private List<CreepWave> m_CreepWaves = new List<CreepWave>();
    private List<List<int>> m_CreepIndices = new List<List<int>>();     // for each creep wave, the wave's index of each creep it spawns
    private List<Creep> m_DeathStoryCreeps = new List<Creep>();         // the creeps whose death tells a story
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
        m_CreepIndices.Clear();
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
        ShowStory(m_nCurrentWave, StoryData.ShowTime.Wave_End, -1);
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

        for (int i = m_DeathStoryCreeps.Count - 1; i >= 0; i--)
        {
            if (m_DeathStoryCreeps[i].IsDead)
            {
                ShowStory(m_DeathStoryCreeps[i].Wave.WaveID, StoryData.ShowTime.Creep_Death, -1);
                m_DeathStoryCreeps.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Shows the story of the creep's spawn, and keeps it for the story of its death.
    /// </summary>
    public void OnCreepSpawned(CreepWave wave, Creep creep)
    {
        List<int> creepIndices = m_CreepIndices[m_CreepWaves.IndexOf(wave)];
        int creepIndex = creepIndices[0];
        creepIndices.RemoveAt(0);

        ShowStory(wave.WaveID, StoryData.ShowTime.Creep_Spawn, creepIndex);
        StoryData death = m_WaveSettings[wave.WaveID].GetStory(StoryData.ShowTime.Creep_Death);
        if (death != null && death.m_CreepIndex == creepIndex)
        {
            m_DeathStoryCreeps.Add(creep);
        }
    }

    /// <summary>
    /// Shows the wave's story of that time (of a creep's spawn or death: when it is the creep of that
    /// index, -1 for any) through the level's message display, its delay later.
    /// </summary>
    private void ShowStory(int waveIndex, StoryData.ShowTime showTime, int creepIndex)
    {
        StoryData story = waveIndex >= 0 && waveIndex < NumWaves ? m_WaveSettings[waveIndex].GetStory(showTime) : null;
        if (story != null && (creepIndex < 0 || creepIndex == story.m_CreepIndex))
        {
            StartCoroutine(DisplayStory(story));
        }
    }

    private IEnumerator DisplayStory(StoryData story)
    {
        yield return new WaitForSeconds(story.m_Delay);
        m_World.OnDisplayTextMessage(story.m_Text);
    }

    private void StartWave(int waveIndex)
    {
        ShowStory(waveIndex, StoryData.ShowTime.Wave_Start, -1);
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
            List<int> creepIndices = new List<int>();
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
                creepIndices.Add(i);
                totalSpawnDelay += creepData.m_SpawnDelay;
            }

            MultiCreepWave wave = new MultiCreepWave(creeps, totalSpawnDelay / creeps.Count, waveIndex, m_World, GetPathIndex(portalIds[p]));
            wave.SpawnPortalId = portalIds[p];
            wave.StartSpawningTime = waveData.m_InitialWaveDelay;
            m_CreepWaves.Add(wave);
            m_CreepIndices.Add(creepIndices);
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
