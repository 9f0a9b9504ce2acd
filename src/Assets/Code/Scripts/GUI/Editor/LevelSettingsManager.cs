using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the level settings that the level editor saves with the grid (waves, creeps, stories, starting gold,
/// weather, level name) and carries out what the LevelSettingsMenu asks for: the menu sends its messages to the
/// level editor's object, which this component sits on, and is told what to show.
/// </summary>
public class LevelSettingsManager : MonoBehaviour
{
    private const float MinCreepSpeed = 0.1f;
    private const float MinCreepHealth = 1.0f;
    private const int MaxWeatherChance = 100;
    private const int TotalWaveHealthMod = 1;
    private const float TotalWaveSpeedMod = 0.05f;

    public LevelSettingsMenu m_LevelSettingsMenu;
    public LevelConstructionData m_ConstructionData;
    public ScoreCalculator m_ScoreCalculator;

    private LevelSettingsData m_LevelSettings;
    private int m_SelectedWave = 0;
    private int m_SelectedCreep = -1;
    private int m_SpawnPortalId = 0;
    private StoryData.ShowTime m_SelectedStoryShowTime = StoryData.ShowTime.Wave_Start;
    private List<SpawnLocationController.SpawnLocationColors> m_AvailableSpawnColors = new List<SpawnLocationController.SpawnLocationColors>();

    public LevelSettingsData LevelSettings { get { return m_LevelSettings; } }

    public bool HasBeenPerfected
    {
        get { return m_LevelSettings.HasBeenPerfected; }
        set { m_LevelSettings.HasBeenPerfected = value; }
    }

    private GameEntityFactory EntityFactory { get { return m_LevelSettingsMenu.m_EnityFactory; } }
    private WaveData SelectedWave { get { return m_LevelSettings.WaveSettings[m_SelectedWave]; } }
    private CreepData SelectedCreep { get { return SelectedWave.m_CreepData[m_SelectedCreep]; } }
    private bool IsCreepSelected { get { return m_SelectedCreep >= 0 && m_SelectedCreep < SelectedWave.m_CreepData.Count; } }

    void Awake()
    {
        m_LevelSettings = CreateLevelSettings(string.Empty);
    }

    void Start()
    {
        // The editor starts with the first theme selected
        if (string.IsNullOrEmpty(m_LevelSettings.TextureSetName))
        {
            m_LevelSettings.TextureSetName = m_ConstructionData.GetTextureSetByIndex(0).m_DisplayName;
        }

        RefreshMenu();
    }

    private LevelSettingsData CreateLevelSettings(string textureSetName)
    {
        LevelSettingsData settings = new LevelSettingsData();
        settings.TextureSetName = textureSetName;
        settings.WaveSettings.Add(new WaveData());

        return settings;
    }

    // A new level: the theme stays as the editor has it
    public void Reset()
    {
        m_LevelSettings = CreateLevelSettings(m_LevelSettings.TextureSetName);
        m_SelectedCreep = -1;

        RefreshMenu();
    }

    public void SetLevelSettings(LevelSettingsData levelSettings, List<SpawnLocationController.SpawnLocationColors> availableSpawnColors)
    {
        m_LevelSettings = levelSettings;
        if (m_LevelSettings.WaveSettings.Count == 0)
        {
            m_LevelSettings.WaveSettings.Add(new WaveData());
        }

        m_SelectedCreep = -1;
        RefreshMenu();
        SetNumSpawnLocations(availableSpawnColors);
        LevelModified();
    }

    // availableSpawnColors: the portal colours that no start point uses yet
    public void SetNumSpawnLocations(List<SpawnLocationController.SpawnLocationColors> availableSpawnColors)
    {
        m_AvailableSpawnColors = availableSpawnColors;

        int usedPortalId = -1;
        for (int i = 0; i < (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS; ++i)
        {
            if (IsSpawnLocationUsed(i))
            {
                usedPortalId = i;
                break;
            }
        }

        if (usedPortalId != -1)
        {
            if (!IsSpawnLocationUsed(m_SpawnPortalId))
            {
                m_SpawnPortalId = usedPortalId;
            }

            // Creeps of a portal that is gone spawn at another one
            foreach (WaveData wave in m_LevelSettings.WaveSettings)
            {
                foreach (CreepData creep in wave.m_CreepData)
                {
                    if (!IsSpawnLocationUsed(creep.m_SpawnPortalId))
                    {
                        creep.m_SpawnPortalId = usedPortalId;
                    }
                }
            }
        }

        m_LevelSettingsMenu.SetAllowedSpawnLocations(availableSpawnColors);
        m_LevelSettingsMenu.AllowCreepCreation(usedPortalId != -1);
    }

    private bool IsSpawnLocationUsed(int portalId)
    {
        return portalId >= 0
            && portalId < (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS
            && !m_AvailableSpawnColors.Contains((SpawnLocationController.SpawnLocationColors)portalId);
    }

    private void LevelModified()
    {
        m_LevelSettings.HasBeenPerfected = false;
    }

    private void RefreshMenu()
    {
        m_LevelSettingsMenu.Reset();
        for (int i = 0; i < m_LevelSettings.WaveSettings.Count; ++i)
        {
            m_LevelSettingsMenu.AddWaveToComboBox();
        }

        m_LevelSettingsMenu.SetLevelName(m_LevelSettings.LevelName);
        m_LevelSettingsMenu.SetStartingGold(m_LevelSettings.StartingGold);
        m_LevelSettingsMenu.SetWeatherChance(m_LevelSettings.WeatherChance);
        m_LevelSettingsMenu.SetWeatherType(m_LevelSettings.Weather);
        ShowAllWaves();

        // The wave's creeps go to the menu when it is shown and asks for its wave (LevelSettingsMenu.Hide):
        // hidden, its portraits can't be found to select
        m_SelectedWave = 0;
        ShowSelectedStory();
    }

    private void ShowSelectedWave()
    {
        m_SelectedCreep = -1;
        m_LevelSettingsMenu.SelectWave(SelectedWave.m_CreepData, SelectedWave.m_InitialWaveDelay);
        ShowSelectedStory();
    }

    private void ShowSelectedStory()
    {
        StoryData story = SelectedWave.GetStory(m_SelectedStoryShowTime);

        m_LevelSettingsMenu.SetStoryText(story != null ? story.m_Text : string.Empty);
        m_LevelSettingsMenu.SetStoryDelay(story != null ? story.m_Delay : 0.0f);
        m_LevelSettingsMenu.SetStoryCreepIndex(story != null ? story.m_CreepIndex : 0);
    }

    private void ShowSelectedCreepStats()
    {
        CreepData creep = SelectedCreep;

        m_LevelSettingsMenu.SetBaseAndAdjustedCreepHealth(m_SelectedCreep, EntityFactory.GetBaseCreepHealth(creep.m_Type), creep.m_Health);
        m_LevelSettingsMenu.SetBaseAndAdjustedCreepSpeed(m_SelectedCreep, EntityFactory.GetBaseCreepSpeed(creep.m_Type), creep.m_Speed);
        m_LevelSettingsMenu.SetCreepSpawnDelay(m_SelectedCreep, creep.m_SpawnDelay);

        if (IsSpawnLocationUsed(creep.m_SpawnPortalId))
        {
            m_LevelSettingsMenu.SetCreepSpawnLocation(m_SelectedCreep, creep.m_SpawnPortalId);
        }
    }

    private float GetCreepHealth(CreepData creep)
    {
        return EntityFactory.GetBaseCreepHealth(creep.m_Type) + creep.m_Health;
    }

    private float GetCreepSpeed(CreepData creep)
    {
        return EntityFactory.GetBaseCreepSpeed(creep.m_Type) + creep.m_Speed;
    }

    private float GetWaveHealth(WaveData wave)
    {
        float health = 0.0f;
        foreach (CreepData creep in wave.m_CreepData)
        {
            health += GetCreepHealth(creep);
        }
        return health;
    }

    // The average speed of the wave's creeps
    private float GetWaveSpeed(WaveData wave)
    {
        if (wave.m_CreepData.Count == 0)
        {
            return 0.0f;
        }

        float speed = 0.0f;
        foreach (CreepData creep in wave.m_CreepData)
        {
            speed += GetCreepSpeed(creep);
        }
        return speed / wave.m_CreepData.Count;
    }

    private int GetWaveGold(WaveData wave)
    {
        int gold = 0;
        foreach (CreepData creep in wave.m_CreepData)
        {
            gold += m_ScoreCalculator.GetCreepCoinValue(GetCreepHealth(creep), GetCreepSpeed(creep));
        }
        return gold;
    }

    private int GetWaveCrystals(WaveData wave)
    {
        int crystals = 0;
        foreach (CreepData creep in wave.m_CreepData)
        {
            crystals += m_ScoreCalculator.GetCreepCrystalValue(GetCreepHealth(creep), GetCreepSpeed(creep));
        }
        return crystals;
    }

    private void ShowWaveTotals(int waveIndex)
    {
        WaveData wave = m_LevelSettings.WaveSettings[waveIndex];

        m_LevelSettingsMenu.SetTotalWaveHealth(waveIndex, GetWaveHealth(wave));
        m_LevelSettingsMenu.SetTotalWaveSpeed(waveIndex, GetWaveSpeed(wave));
        m_LevelSettingsMenu.SetTotalWaveGold(waveIndex, GetWaveGold(wave));
        m_LevelSettingsMenu.SetTotalWaveCrystals(waveIndex, GetWaveCrystals(wave));
    }

    private void SelectCreepAt(int index)
    {
        ShowSelectedWave();
        CreepSelected(index);
    }

    ////////////////////////////////////////////////////////////////////////////
    //  Messages from the LevelSettingsMenu
    ////////////////////////////////////////////////////////////////////////////

    void WaveSelected(int waveIndex)
    {
        m_SelectedWave = waveIndex;

        // The menu selects a wave that it added before it sends AddWave
        if (m_SelectedWave < m_LevelSettings.WaveSettings.Count)
        {
            ShowSelectedWave();
        }
    }

    void AddWave()
    {
        m_LevelSettings.WaveSettings.Add(new WaveData());
        m_SelectedWave = m_LevelSettings.WaveSettings.Count - 1;
        ShowSelectedWave();
        LevelModified();
    }

    void DeleteWave()
    {
        if (m_LevelSettings.WaveSettings.Count <= 1)
        {
            return;
        }

        m_LevelSettings.WaveSettings.RemoveAt(m_SelectedWave);
        m_SelectedWave = Mathf.Max(0, m_SelectedWave - 1);
        ShowSelectedWave();
        LevelModified();
    }

    void ShowAllWaves()
    {
        m_LevelSettingsMenu.ClearWavesStatsUI();

        foreach (WaveData wave in m_LevelSettings.WaveSettings)
        {
            m_LevelSettingsMenu.ShowWaveStats(wave.m_CreepData, GetWaveHealth(wave), GetWaveSpeed(wave), GetWaveGold(wave), GetWaveCrystals(wave));
        }
    }

    void SubtractWavePosition(int waveIndex)
    {
        MoveWave(waveIndex, waveIndex - 1);
    }

    void AddWavePosition(int waveIndex)
    {
        MoveWave(waveIndex, waveIndex + 1);
    }

    private void MoveWave(int from, int to)
    {
        if (Swap(m_LevelSettings.WaveSettings, from, to))
        {
            ShowAllWaves();
            LevelModified();
        }
    }

    // Swaps two entries of a list; false when 'to' is outside it
    private static bool Swap<T>(List<T> list, int from, int to)
    {
        if (to < 0 || to >= list.Count)
        {
            return false;
        }

        T item = list[from];
        list[from] = list[to];
        list[to] = item;
        return true;
    }

    void SubtractTotalWaveHealth(int waveIndex)    { ModifyTotalWave(waveIndex, -TotalWaveHealthMod, 0.0f); }
    void AddTotalWaveHealth(int waveIndex)         { ModifyTotalWave(waveIndex, TotalWaveHealthMod, 0.0f); }
    void SubtractTotalWaveSpeed(int waveIndex)     { ModifyTotalWave(waveIndex, 0, -TotalWaveSpeedMod); }
    void AddTotalWaveSpeed(int waveIndex)          { ModifyTotalWave(waveIndex, 0, TotalWaveSpeedMod); }

    // Changes the health and speed of every creep of a wave
    private void ModifyTotalWave(int waveIndex, int healthMod, float speedMod)
    {
        foreach (CreepData creep in m_LevelSettings.WaveSettings[waveIndex].m_CreepData)
        {
            ModifyHealth(creep, healthMod);
            ModifySpeed(creep, speedMod);
        }

        ShowWaveTotals(waveIndex);
        LevelModified();
    }

    private void ModifyHealth(CreepData creep, float amount)
    {
        creep.m_Health = Mathf.Max(creep.m_Health + amount, MinCreepHealth - EntityFactory.GetBaseCreepHealth(creep.m_Type));
    }

    private void ModifySpeed(CreepData creep, float amount)
    {
        creep.m_Speed = Mathf.Max(creep.m_Speed + amount, MinCreepSpeed - EntityFactory.GetBaseCreepSpeed(creep.m_Type));
    }

    void ModifyInitialWaveDelay(int amount)
    {
        SelectedWave.m_InitialWaveDelay = Mathf.Max(0.0f, SelectedWave.m_InitialWaveDelay + amount);
        m_LevelSettingsMenu.SetInitialWaveDelay(SelectedWave.m_InitialWaveDelay);
        LevelModified();
    }

    void AddCreep(Creep.CreepType type)
    {
        CreepData creep = EntityFactory.CreateCreepData(type);
        creep.m_SpawnPortalId = m_SpawnPortalId;
        SelectedWave.m_CreepData.Add(creep);

        m_LevelSettingsMenu.CreateCreepPortrait();
        CreepSelected(SelectedWave.m_CreepData.Count - 1);
        LevelModified();
    }

    void CopyCreep()
    {
        if (!IsCreepSelected)
        {
            return;
        }

        CreepData creep = SelectedCreep.Clone();
        creep.m_SpawnPortalId = SelectedCreep.m_SpawnPortalId;
        SelectedWave.m_CreepData.Add(creep);

        m_LevelSettingsMenu.CopyCreep(creep.m_Type);
        CreepSelected(SelectedWave.m_CreepData.Count - 1);
        LevelModified();
    }

    void DeleteCreep()
    {
        if (!IsCreepSelected)
        {
            return;
        }

        SelectedWave.m_CreepData.RemoveAt(m_SelectedCreep);
        m_LevelSettingsMenu.DeleteCreep(m_SelectedCreep);
        m_SelectedCreep = -1;
        LevelModified();
    }

    void CreepSelected(int creepIndex)
    {
        if (IsCreepSelected && m_SelectedCreep != creepIndex)
        {
            m_LevelSettingsMenu.UnselectCreep(m_SelectedCreep);
        }

        m_SelectedCreep = creepIndex;
        m_LevelSettingsMenu.SelectCreep(creepIndex);
        ShowSelectedCreepStats();
    }

    void SubtractLinePosition(int creepIndex)
    {
        MoveCreep(creepIndex, creepIndex - 1);
    }

    void AddLinePosition(int creepIndex)
    {
        MoveCreep(creepIndex, creepIndex + 1);
    }

    private void MoveCreep(int from, int to)
    {
        if (Swap(SelectedWave.m_CreepData, from, to))
        {
            SelectCreepAt(to);
            LevelModified();
        }
    }

    void ModifyCreepHealth(int amount)
    {
        if (IsCreepSelected)
        {
            ModifyHealth(SelectedCreep, amount);
            ShowSelectedCreepStats();
            LevelModified();
        }
    }

    void ModifyCreepSpeed(float amount)
    {
        if (IsCreepSelected)
        {
            ModifySpeed(SelectedCreep, amount);
            ShowSelectedCreepStats();
            LevelModified();
        }
    }

    void ModifyCreepSpawnDelay(float amount)
    {
        if (IsCreepSelected)
        {
            SelectedCreep.m_SpawnDelay = Mathf.Max(0.0f, SelectedCreep.m_SpawnDelay + amount);
            ShowSelectedCreepStats();
            LevelModified();
        }
    }

    void SetCreepSpawnId(int portalId)
    {
        m_SpawnPortalId = portalId;

        if (IsCreepSelected)
        {
            SelectedCreep.m_SpawnPortalId = portalId;
            m_LevelSettingsMenu.SetCreepSpawnLocation(m_SelectedCreep, portalId);
            LevelModified();
        }
    }

    void ModifyStartingGold(int amount)
    {
        m_LevelSettings.StartingGold = Mathf.Max(0, m_LevelSettings.StartingGold + amount);
        m_LevelSettingsMenu.SetStartingGold(m_LevelSettings.StartingGold);
        LevelModified();
    }

    void ModifyWeatherChance(int amount)
    {
        m_LevelSettings.WeatherChance = Mathf.Clamp(m_LevelSettings.WeatherChance + amount, 0, MaxWeatherChance);
        m_LevelSettingsMenu.SetWeatherChance(m_LevelSettings.WeatherChance);
    }

    void WeatherSelected(WeatherController.WeatherType weather)
    {
        m_LevelSettings.Weather = weather;
    }

    void SetLevelName(string levelName)
    {
        m_LevelSettings.LevelName = levelName;
    }

    void StorySelected(StoryData.ShowTime showTime)
    {
        m_SelectedStoryShowTime = showTime;
        ShowSelectedStory();
    }

    // A wave holds one story for each show time
    void AddStory(StoryData story)
    {
        StoryData existing = SelectedWave.GetStory(story.m_ShowTime);
        if (existing != null)
        {
            existing.m_Text = story.m_Text;
        }
        else
        {
            SelectedWave.m_Stories.Add(story);
        }

        m_SelectedStoryShowTime = story.m_ShowTime;
        m_LevelSettingsMenu.StoryModified();
    }

    void DeleteStory(StoryData.ShowTime showTime)
    {
        StoryData story = SelectedWave.GetStory(showTime);
        if (story != null)
        {
            SelectedWave.m_Stories.Remove(story);
        }

        ShowSelectedStory();
        m_LevelSettingsMenu.StoryModified();
    }

    void ModifyStoryDelay(float amount)
    {
        StoryData story = SelectedWave.GetStory(m_SelectedStoryShowTime);
        if (story != null)
        {
            story.m_Delay = Mathf.Max(0.0f, story.m_Delay + amount);
            m_LevelSettingsMenu.SetStoryDelay(story.m_Delay);
        }
    }

    void ModifyStoryCreepIndex(int amount)
    {
        StoryData story = SelectedWave.GetStory(m_SelectedStoryShowTime);
        if (story != null)
        {
            story.m_CreepIndex = Mathf.Clamp(story.m_CreepIndex + amount, 0, Mathf.Max(0, SelectedWave.m_CreepData.Count - 1));
            m_LevelSettingsMenu.SetStoryCreepIndex(story.m_CreepIndex);
        }
    }
}
