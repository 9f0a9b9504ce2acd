using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The Main scene's tutorial (the first level's guided steps, started from the main menu's level selection)
// and the services a level reports to: Game Center achievements and scores, ads and analytics.
public class TutorialAndServicesTests
{
    static string Dialog()
    {
        return GameObject.Find("DialogMenu/Dialog").GetComponent<AceMenuItemText>().Text;
    }

    /// <summary>A level with a long way round (so that its walkers come to the dragons late) from the start
    /// portal to the end portal seven cells below it, a star, and the waves given; saved in the data folder.</summary>
    internal static string SnakeLevel(params WaveData[] waves)
    {
        List<GridObjectSaveData> objects = new List<GridObjectSaveData>();
        for (int row = 0; row < 20; row++)
        {
            for (int col = 0; col < 20; col++)
            {
                bool walk = (row == 17 || row == 10) && col >= 2 && col <= 17 || col == 17 && row > 10 && row < 17;
                objects.Add(Piece(walk ? "Stone_0" : "Plateau_0", row, col, null));
            }
        }
        objects.Add(Piece("StartPortal", 17, 2, "Purple"));
        objects.Add(Piece("EndPortal", 10, 2, "Purple"));
        objects.Add(Piece("Star", 10, 14, null));

        LevelSettingsData settings = new LevelSettingsData();
        settings.TextureSetName = "highlands";
        settings.WaveSettings.AddRange(waves);

        string path = Path.Combine(Application.persistentDataPath, "Snake.dat");
        Directory.CreateDirectory(Application.persistentDataPath);
        Assert.True(UnityEngine.Object.FindObjectOfType<Level_IO>().SaveLevel(path, settings, objects));
        return path;
    }

    internal static WaveData Wave(float spawnDelay, params Creep.CreepType[] creeps)
    {
        WaveData wave = new WaveData();
        foreach (Creep.CreepType creep in creeps) wave.m_CreepData.Add(new CreepData { m_Type = creep, m_SpawnDelay = spawnDelay });
        return wave;
    }

    static GridObjectSaveData Piece(string name, int row, int col, string metaData)
    {
        GridObjectSaveData piece = new GridObjectSaveData();
        piece.ObjectName = name;
        piece.Row = row;
        piece.Col = col;
        piece.MetaData = metaData;
        return piece;
    }

    [Fact]
    public void FirstLevelChosenInTheMainMenuIsTheTutorialUntilSkipped()
    {
        Player player = TestGame.Start("MainMenu");
        TestGame.Do(player, "press MainMenu/Play", "press ThemeSelectionMenu/Highlands", "press LevelSelectionMenu/Level1/Play");
        Assert.Equal("Main", player.Scene);
        Assert.True(PersistentData.Get().IsTutorial);
        Assert.IsType<LevelControllerTutorialState>(LevelPlayTests.Level.LevelState);
        Assert.Null(GameObject.Find("BattleMenu"));
        Assert.NotNull(LevelPlayTests.Factory.Towers.Find(delegate(Tower t) { return t.transform.position == MainScene.TutorialDragon; }));

        // Flippy comes to the dragon and tells the story
        TestGame.Do(player, "wait 5");
        Assert.Equal(AceTranslator.Translate("Story_Dialog_01"), Dialog());

        TestGame.Do(player, "press TutorialSkipMenu/Skip", "press YesNoMenu/MainPanel/Ok");
        Assert.Equal("MainMenu", player.Scene);
        TestGame.Do(player, "press MainMenu/Play", "press ThemeSelectionMenu/Highlands", "press LevelSelectionMenu/Level1/Play");
        Assert.False(PersistentData.Get().IsTutorial);
        Assert.NotNull(GameObject.Find("BattleMenu/Battle"));
    }

    [Fact]
    public void TutorialGuidesThroughHatchingKillingStrikingAndASecondDragon()
    {
        // the first shipped level, as a new player starts it
        Player player = TestGame.Start("MainMenu");
        TestGame.Do(player, "press MainMenu/Play", "press ThemeSelectionMenu/Highlands", "press LevelSelectionMenu/Level1/Play");
        Assert.True(PersistentData.Get().IsTutorial);

        TestGame.Do(player, "wait 5", "press DialogMenu/Continue", "wait 2", "press DialogMenu/Continue", "wait 2", "press DialogMenu/Continue", "wait 7");
        Assert.Equal(AceTranslator.Translate("Story_Dialog_04"), Dialog());
        Creep footman = LevelPlayTests.Factory.Creeps[0];
        Assert.False(footman.WPNavigator.IsNavigating);

        // the egg goes only on the marked spot
        TestGame.Do(player, "press DialogMenu/Continue", "press InGameUI/Egg", LevelPlayTests.Tap(MainScene.TutorialSecondDragon));
        Assert.False(LevelPlayTests.Level.HasPlacedEgg);
        TestGame.Do(player, "wait 3", "press InGameUI/Egg", LevelPlayTests.Tap(MainScene.TutorialFirstDragon), "wait 2");
        Assert.Equal(AceTranslator.Translate("Story_Dialog_07"), Dialog());
        TestGame.Do(player, "press CreateTowerMenu/Dragon_1", "wait 3");
        Assert.True(footman.WPNavigator.IsNavigating);

        // the footman dies at the dragons; a skeleton comes and waits for the lightning
        LevelPlayTests.WaitFor(player, delegate() { return Dialog() == AceTranslator.Translate("Story_Dialog_10"); }, 90.0f);
        Creep skeleton = LevelPlayTests.Factory.Creeps.Find(delegate(Creep c) { return c.m_Type == Creep.CreepType.Skeleton; });
        // the tutorial's lightning is free
        ulong food = LevelPlayTests.Level.Food + (ulong)LevelPlayTests.Level.m_ScoreCalculator.GetCreepCrystalValue(skeleton.MaxHealth, skeleton.MaxSpeed);
        TestGame.Do(player, "press InGameUI/Ability_1", LevelPlayTests.Tap(skeleton.transform.position), "wait 5");
        Assert.True(skeleton == null || skeleton.IsDead);
        Assert.Equal(food, LevelPlayTests.Level.Food);

        Assert.Equal(AceTranslator.Translate("Story_Dialog_13"), Dialog());
        TestGame.Do(player, "press InGameUI/Egg", LevelPlayTests.Tap(MainScene.TutorialSecondDragon), "press CreateTowerMenu/Dragon_1");
        LevelPlayTests.WaitFor(player, delegate() { return player.Scene == "MainMenu"; }, 20.0f);
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefines.TutorialFinishedKey));
    }

    [Fact]
    public void AchievementsScoresAdsAndAnalyticsReachTheirServices()
    {
        Player player = LevelPlayTests.PlayWith(TestGame.Start("Main"), new Ability.AbilityType[] { Ability.AbilityType.Meteor_Strike }, 100, LevelPlayTests.ThreeFootmenTwice());
        GameEntityFactory factory = LevelPlayTests.Factory;
        TestGame.Do(player, "press StartGameMenu/StartButton");
        LevelPlayTests.WaitFor(player, delegate() { return factory.Creeps.Count == 3; }, 15.0f);

        // a meteor that kills more than five creeps is the expert aim
        Creep first = factory.Creeps[0];
        for (int i = 0; i < 3; i++)
        {
            Creep more = factory.CreateCreep(Creep.CreepType.Footman, first.transform.position, Quaternion.identity,
                                             factory.CreateCreepData(Creep.CreepType.Footman), LevelPlayTests.Level.WalkingPaths[0].EndPoint);
            more.Wave = first.Wave;
        }
        LevelPlayTests.Level.NumActiveCreeps += 3;
        Assert.Equal(0f, GameCenterManager.getAchievementProgress("achievement_expert_aim"));
        TestGame.Do(player, "wait 1", "press InGameUI/Ability_1", LevelPlayTests.Tap(first.transform.position), "wait 2");
        Assert.Equal(100f, GameCenterManager.getAchievementProgress("achievement_expert_aim"));

        // the creeps killed go to the leaderboard when the level ends; the ad shows before the main menu
        // and the analytics tracker (kept across scenes) sends the view of the next scene
        // the rewarded video's ad network pays the crystals that the SDK credits
        ulong crystals = PersistentData.Get().NumCrystals;
        UnityEngine.Object.FindObjectOfType<AceAdNetwork_Supersonic>().SendMessage("RVAdCredited", GameDefines.CrystalsEarnedFromWatchingAds);
        Assert.Equal(crystals + (ulong)GameDefines.CrystalsEarnedFromWatchingAds, PersistentData.Get().NumCrystals);

        LevelPlayTests.Level.Lives = 0;
        Assert.Equal(6, PlayerPrefs.GetInt("NumCreepsKilled"));
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            TestGame.Do(player, "press ResultsMenu/MainMenu");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("MainMenu", player.Scene);
        Assert.Contains("Advertisement.Show", output.ToString());
        Assert.Contains("[Google Analytics] view MainMenu", output.ToString());

    }
}
