using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelIOTests
{
    private static LevelSettingsData CreateSettings()
    {
        LevelSettingsData settings = new LevelSettingsData();
        settings.LevelName = "Two Portals";
        settings.TextureSetName = "Desert";
        settings.StartingGold = 40;
        settings.WeatherChance = 30;
        settings.MetaData.Author = "tester";
        settings.HasBeenPerfected = true;

        WaveData first = new WaveData();
        first.m_InitialWaveDelay = 2.0f;
        first.m_CreepData.Add(new CreepData { m_Type = Creep.CreepType.Footman, m_Health = 10.0f, m_Speed = 0.5f, m_SpawnPortalId = 0 });
        first.m_CreepData.Add(new CreepData { m_Type = Creep.CreepType.Troll, m_Health = -5.0f, m_SpawnPortalId = 1, m_SpawnDelay = 1.5f });
        StoryData story = new StoryData(StoryData.ShowTime.Creep_Death, "The troll falls.");
        story.m_Delay = 0.5f;
        story.m_CreepIndex = 1;
        first.m_Stories.Add(story);
        settings.WaveSettings.Add(first);

        WaveData second = new WaveData();
        second.m_CreepData.Add(new CreepData { m_Type = Creep.CreepType.Gargoyle, m_SpawnPortalId = 1 });
        settings.WaveSettings.Add(second);

        return settings;
    }

    private static List<GridObjectSaveData> CreateGridObjects()
    {
        List<GridObjectSaveData> gridObjects = new List<GridObjectSaveData>();
        gridObjects.Add(new GridObjectSaveData { ObjectName = "Stone", Row = 2, Col = 3 });
        gridObjects.Add(new GridObjectSaveData { ObjectName = "Start Point", Row = 4, Col = 5, MetaData = "Orange", Rotation = 90.0f });
        return gridObjects;
    }

    [Theory]
    [InlineData("xml")]
    [InlineData("json")]
    [InlineData("dat")]
    public void SavedLevelLoadsBackTheSame(string format)
    {
        Level_IO levelIO = new GameObject("Level_IO").AddComponent<Level_IO>();
        FileHandler handler = format == "xml" ? new FileHandler_xml() : format == "json" ? (FileHandler)new FileHandler_json() : new FileHandler_dat();
        levelIO.SetHandler(handler);

        string folder = Path.Combine(Path.GetTempPath(), "epic-dragons-levels-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "level." + format);

        LevelSettingsData saved = CreateSettings();
        List<GridObjectSaveData> savedGridObjects = CreateGridObjects();
        Assert.True(levelIO.SaveLevel(path, saved, savedGridObjects));

        LevelSaveData loaded = levelIO.LoadLevel(path, false);

        Assert.NotNull(loaded);
        LevelSettingsData settings = loaded.LevelSettings;
        Assert.Equal(saved.LevelName, settings.LevelName);
        Assert.Equal(saved.TextureSetName, settings.TextureSetName);
        Assert.Equal(saved.StartingGold, settings.StartingGold);
        Assert.Equal(saved.Weather, settings.Weather);
        Assert.Equal(saved.WeatherChance, settings.WeatherChance);
        Assert.Equal(-1, settings.LevelId);
        Assert.Equal("tester", settings.MetaData.Author);
        Assert.True(settings.HasBeenPerfected);

        Assert.Equal(saved.WaveSettings.Count, settings.WaveSettings.Count);
        for (int w = 0; w < saved.WaveSettings.Count; w++)
        {
            WaveData savedWave = saved.WaveSettings[w];
            WaveData wave = settings.WaveSettings[w];
            Assert.Equal(savedWave.m_InitialWaveDelay, wave.m_InitialWaveDelay);
            Assert.Equal(savedWave.m_CreepData.Count, wave.m_CreepData.Count);
            for (int c = 0; c < savedWave.m_CreepData.Count; c++)
            {
                Assert.Equal(savedWave.m_CreepData[c].m_Type, wave.m_CreepData[c].m_Type);
                Assert.Equal(savedWave.m_CreepData[c].m_Health, wave.m_CreepData[c].m_Health);
                Assert.Equal(savedWave.m_CreepData[c].m_Speed, wave.m_CreepData[c].m_Speed);
                Assert.Equal(savedWave.m_CreepData[c].m_SpawnPortalId, wave.m_CreepData[c].m_SpawnPortalId);
                Assert.Equal(savedWave.m_CreepData[c].m_SpawnDelay, wave.m_CreepData[c].m_SpawnDelay);
            }
            Assert.Equal(savedWave.m_Stories.Count, wave.m_Stories.Count);
        }
        StoryData story = settings.WaveSettings[0].GetStory(StoryData.ShowTime.Creep_Death);
        Assert.Equal("The troll falls.", story.m_Text);
        Assert.Equal(0.5f, story.m_Delay);
        Assert.Equal(1, story.m_CreepIndex);

        Assert.Equal(savedGridObjects.Count, loaded.GridObjects.Count);
        for (int i = 0; i < savedGridObjects.Count; i++)
        {
            Assert.Equal(savedGridObjects[i].ObjectName, loaded.GridObjects[i].ObjectName);
            Assert.Equal(savedGridObjects[i].Row, loaded.GridObjects[i].Row);
            Assert.Equal(savedGridObjects[i].Col, loaded.GridObjects[i].Col);
            Assert.Equal(savedGridObjects[i].MetaData, loaded.GridObjects[i].MetaData);
            Assert.Equal(savedGridObjects[i].Rotation, loaded.GridObjects[i].Rotation);
        }

        // a file that holds something else (for .dat: a type that no level or save holds) loads as no level
        Assert.True(handler.Serialize(path, new List<string> { "Stone" }));
        Assert.Null(levelIO.LoadLevel(path, false));

        Directory.Delete(folder, true);
    }
}
