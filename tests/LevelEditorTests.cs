using System;
using System.IO;
using UnityEngine;
using Xunit;

// The level editor scene as the example host builds it: painting with the brushes (a finger's touch on a
// cell, x = column + 0.5, z = row + 0.5), the advanced options of portals and rune stones, the level
// settings, the save/load menu and the play-test rules, through the menus' handlers and wired buttons.
public class LevelEditorTests
{
    internal static string Touch(int row, int col)
    {
        return "touch " + col + ".5 " + row + ".5";
    }

    internal static GridCell Cell(int row, int col)
    {
        return UnityEngine.Object.FindObjectOfType<AceGrid>().GetCellData(row, col);
    }

    internal static LevelSettingsData Settings()
    {
        return UnityEngine.Object.FindObjectOfType<LevelSettingsManager>().LevelSettings;
    }

    /// <summary>How many of the wave's creeps come out of the portal.</summary>
    private static int NumCreeps(WaveData wave, int spawnPortalId)
    {
        return wave.m_CreepData.FindAll(delegate(CreepData c) { return c.m_SpawnPortalId == spawnPortalId; }).Count;
    }

    internal static string Pick(string pencilObject)
    {
        return "press LevelEditorMenu/PencilSet/" + pencilObject + "/" + pencilObject;
    }

    /// <summary>A start portal and, through its advanced options, its end portal of that colour.</summary>
    internal static void Portals(Player player, int startRow, int startCol, int endRow, int endCol, string color)
    {
        TestGame.Do(player, Pick("Start"), Touch(startRow, startCol), "wait 1",
           "press GridObjectAdvancedOptionsMenu OnPressedEndPortal" + color, Touch(endRow, endCol), "wait 1");
    }

    /// <summary>A creep of the type added to the selected wave, as the creep selection panel chooses it.</summary>
    internal static string[] AddCreep(string type)
    {
        return new string[] { "press LevelSettingsMenu SelectCreepButtonPressed", "press LevelSettingsMenu/CreepSelectionPanel/" + type,
                              "press LevelSettingsMenu OnAcceptCreepSelection", "press LevelSettingsMenu OnAddCreep" };
    }

    [Fact]
    public void EachPencilObjectIsPaintedAndTheEraserClearsIt()
    {
        Player player = TestGame.Start("LevelEditor");
        TestGame.Do(player, Touch(5, 5), Touch(5, 6), Touch(12, 12), Pick("Grass"), Touch(6, 5), Pick("Rock"), Touch(5, 6), Pick("Tree"), Touch(6, 5),
           Pick("Star"), Touch(5, 5), Pick("Plateau"), Touch(12, 12), Touch(0, 3));

        Assert.Equal("Stone", Cell(5, 5).CellTerrain.DisplayName);
        Assert.Equal("Star", Cell(5, 5).CellProp.DisplayName);
        Assert.Equal("Grass", Cell(6, 5).CellTerrain.DisplayName);
        Assert.Equal("Tree_highlands", Cell(6, 5).CellProp.name);
        GridObject rock = Cell(5, 6).CellProp;
        Assert.Equal("Rock_highlands", rock.name);
        Assert.Equal(0, (int)Math.Round(rock.transform.rotation.eulerAngles.y) % 90);   // turned by quarters at random
        Assert.True(Cell(5, 5).IsWalkable && Cell(5, 5).IsBuildable);
        Assert.False(Cell(5, 6).IsWalkable);
        Assert.Equal(GridObject.GridObjectType.Cliff, Cell(4, 5).CellTerrain.ObjectType);   // the edge of the painted ground
        Assert.Equal(1, Cell(12, 12).CellProp.Level);
        Assert.Equal("Plateau Cliff", Cell(11, 11).CellProp.DisplayName);
        Assert.Null(Cell(0, 3).CellTerrain);                                          // nothing is painted in the margin

        TestGame.Do(player, "press LevelEditorMenu/SelectedBrush", "press LevelEditorMenu/Eraser", Touch(5, 6), Touch(5, 6), Touch(12, 12));
        Assert.Null(Cell(5, 6).CellProp);
        Assert.Equal(GridObject.GridObjectType.Cliff, Cell(5, 6).CellTerrain.ObjectType);
        Assert.Null(Cell(12, 12).CellProp);
        Assert.Null(Cell(11, 11).CellProp);

        TestGame.Do(player, "press LevelEditorMenu OnPencilSelected", Touch(8, 8));
        Assert.Equal("Plateau", Cell(8, 8).CellProp.DisplayName);                     // the pencil takes up its last object again
    }

    [Fact]
    public void PortalsAndGatesArePlacedThroughTheirAdvancedOptions()
    {
        Player player = TestGame.Start("LevelEditor");
        for (int col = 3; col <= 9; col++)
        {
            TestGame.Do(player, Touch(10, col));                                               // a corridor, one cell wide
        }
        TestGame.Do(player, Pick("Start"), Touch(10, 3), "wait 1");
        Assert.Contains("<EndPortal_Purple>", player.Look());
        TestGame.Do(player, "press GridObjectAdvancedOptionsMenu OnPressedEndPortalPurple", Touch(10, 9), "wait 1");

        Assert.True(Cell(10, 3).IsStartPoint);
        Assert.True(Cell(10, 9).IsEndPoint);
        Assert.Equal("Purple", Cell(10, 9).CellProp.MetaData);
        Assert.Equal(0, Cell(10, 9).ID);
        Assert.Single(UnityEngine.Object.FindObjectOfType<AceGrid>().GetWayPoints());

        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, Pick("End")); });   // only through its start

        // the rune stone is sold: the trigger brush places nothing, and its toggle can't be pressed until it is bought
        TestGame.Do(player, "press LevelEditorMenu OnTriggerSelected", Touch(10, 4));
        Assert.Null(Cell(10, 4).CellProp);
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press LevelEditorMenu/TriggerSet/RuneStone/RuneStone"); });
        BillingService.AnswerPaid = true;
        try
        {
            TestGame.Do(player, "press LevelEditorMenu/TriggerSet/RuneStone/Lock", "press YesNoMenu OnYesPressed", "press YesNoMenu OnYesPressed",
               "press LevelEditorMenu/TriggerSet/SinkingSpike/Lock", "press YesNoMenu OnYesPressed", "press YesNoMenu OnYesPressed");
        }
        finally
        {
            BillingService.AnswerPaid = false;
        }
        Assert.True(PersistentData.Get().IsPropUnlocked(EpicDragonsStoreProductStock.EditorPropType.rune_stone));
        TestGame.Do(player, "press LevelEditorMenu/TriggerSet/RuneStone/RuneStone", Touch(10, 5), "wait 1",
           "press GridObjectAdvancedOptionsMenu OnPressedGate", Touch(10, 7), "wait 1");
        TestGame.Do(player, "press LevelEditorMenu/TriggerSet/SinkingSpike/SinkingSpike", Touch(10, 8));
        string sinkTime = player.Look();
        Assert.Contains("\"Sink Time\"", sinkTime);
        Assert.Contains("\"60\"", sinkTime);
        TestGame.Do(player, "press VariableModifierMenu/Increase", "press VariableModifierMenu/Increase", "press VariableModifierMenu/Close");
        Assert.Equal("62", Cell(10, 8).CellProp.MetaData);

        Assert.Equal("Gate", Cell(10, 7).CellProp.name);
        Assert.Equal("10,7", Cell(10, 5).CellProp.MetaData);
        Assert.Equal("10,5", Cell(10, 7).CellProp.MetaData);
        Assert.False(Cell(10, 7).IsWalkable);

        // erasing a portal takes its linked end with it
        TestGame.Do(player, "press LevelEditorMenu OnEraserSelected", Touch(10, 3), "wait 0.1");
        Assert.Null(Cell(10, 3).CellProp);
        Assert.Null(Cell(10, 9).CellProp);
    }

    [Fact]
    public void LevelSettingsKeepWavesPerPortalMoneyThemeAndStory()
    {
        Player player = TestGame.Start("LevelEditor");
        TestGame.Do(player, Touch(5, 3), Touch(8, 3), Touch(5, 9), Touch(8, 9));
        Portals(player, 5, 3, 5, 9, "Purple");
        Portals(player, 8, 3, 8, 9, "Orange");

        TestGame.Do(player, "press LevelEditorMenu OnWaveSettingsButtonPressed", "press LevelSettingsMenu/Wave_Selection SetSelection Wave 1",
           "press LevelSettingsMenu/SpawnPurple");
        TestGame.Do(player, AddCreep("Footman"));
        TestGame.Do(player, AddCreep("Footman"));
        TestGame.Do(player, AddCreep("Troll"));
        TestGame.Do(player, "press LevelSettingsMenu OnSetCreepSpawnLocation01", "press LevelSettingsMenu/HealthPlus",
           "press LevelSettingsMenu/AddWave");
        TestGame.Do(player, AddCreep("Gargoyle"));
        TestGame.Do(player, "type LevelSettingsMenu/Story Here they come!", "press LevelSettingsMenu/SaveStoryText",
           "press LevelSettingsMenu/PlusStartingGold", "press LevelSettingsMenu/PlusStartingGold", "press LevelSettingsMenu/MinusStartingGold",
           "press LevelSettingsMenu/Weather_Type_Selection SetSelection Rain", "press LevelSettingsMenu/WeatherChancePlus");
        Assert.Contains("\"26\"", player.Look());
        TestGame.Do(player, "press LevelSettingsMenu CloseMenu", "press LevelEditorMenu OnThemeButtonPressed", "press LevelEditorMenu/ThemeSelectPanel/snow/UseButton");

        LevelSettingsData settings = Settings();
        Assert.Equal(2, settings.WaveSettings.Count);
        WaveData first = settings.WaveSettings[0];
        Assert.Equal(2, NumCreeps(first, 0));
        Assert.Equal(1, NumCreeps(first, 1));
        Assert.Equal(Creep.CreepType.Troll, first.m_CreepData[2].m_Type);
        Assert.Equal(1.0f, first.m_CreepData[2].m_Health);
        Assert.Equal(Creep.CreepType.Gargoyle, settings.WaveSettings[1].m_CreepData[0].m_Type);
        Assert.Equal(1, NumCreeps(settings.WaveSettings[1], 1));
        Assert.Equal("Here they come!", settings.WaveSettings[1].GetStory(StoryData.ShowTime.Wave_Start).m_Text);
        Assert.Equal(26, settings.StartingGold);
        Assert.Equal(WeatherController.WeatherType.Rain, settings.Weather);
        Assert.Equal(1, settings.WeatherChance);
        Assert.Equal("snow", settings.TextureSetName);
    }

    [Fact]
    public void LevelsAreSavedOpenedStartedAnewAndDeleted()
    {
        Player player = TestGame.Start("LevelEditor");
        string openSettings = "press LevelEditorMenu OnWaveSettingsButtonPressed", closeSettings = "press LevelSettingsMenu CloseMenu";
        TestGame.Do(player, Touch(5, 5), Pick("Rock"), Touch(5, 6), openSettings, "press LevelSettingsMenu/Wave_Selection SetSelection Wave 1",
           "press LevelSettingsMenu/AddWave", "press LevelSettingsMenu/Weather_Type_Selection SetSelection Rain",
           "press LevelSettingsMenu/Wave_Selection SetSelection All Waves",
           closeSettings, "press LevelEditorMenu OnSaveButtonPressed", "type SaveLoadMenu alpha", "press SaveLoadMenu/Save", "wait 0.1");
        string path = Path.Combine(Application.persistentDataPath, "Created", "alpha" + SaveLoadMenu.SaveFileExtension);
        Assert.True(File.Exists(path));
        float rotation = Cell(5, 6).CellProp.transform.rotation.eulerAngles.y;

        TestGame.Do(player, "press LevelEditorMenu OnNewButtonPressed");
        Assert.Equal("Save alpha before starting a new level?", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu/MainPanel/No", "wait 0.1");
        Assert.Null(Cell(5, 5).CellTerrain);
        TestGame.Do(player, "press LevelEditorMenu OnPlayTestButtonPressed");               // the new level isn't saved yet
        Assert.Equal("Save the level before play testing it.", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed", openSettings);
        string look = player.Look();
        Assert.DoesNotContain("\"Rain\"", look);                                         // a new level's weather and waves are shown
        Assert.DoesNotContain("\"#2\"", look);
        TestGame.Do(player, closeSettings);

        FileHandler_dat files = new FileHandler_dat();
        LevelSaveData saved = files.DeserializeFile<LevelSaveData>(path);
        saved.LevelSettings.TextureSetName = "volcano";                                 // a theme that this version lacks
        files.Serialize(path, saved);
        TestGame.Do(player, "press LevelEditorMenu OnOpenButtonPressed", "press SaveLoadMenu/Grid/alpha", "press SaveLoadMenu/Open", "wait 0.1");
        Assert.Equal("Stone", Cell(5, 5).CellTerrain.DisplayName);
        Assert.Equal(rotation, Cell(5, 6).CellProp.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(LevelSettingsData.DefaultStartingGold, Settings().StartingGold);
        TestGame.Do(player, openSettings);
        Assert.Contains("\"Rain\"", player.Look());                                      // the weather shown as it was saved
        TestGame.Do(player, closeSettings);

        TestGame.Do(player, "press LevelEditorMenu OnOpenButtonPressed", "press SaveLoadMenu/Grid/alpha", "press SaveLoadMenu/Delete");
        Assert.Equal("Delete alpha?", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "wait 0.1");
        Assert.False(File.Exists(path));
        look = player.Look();
        Assert.DoesNotContain("<alpha", look);
        Assert.Contains("<Open off>", look);                                             // nothing is selected to open
    }

    [Fact]
    public void PlayTestRulesRefuseABrokenLevelAndAGoodOneGoesToMainAndBack()
    {
        Player player = TestGame.Start("LevelEditor");
        TestGame.Do(player, Touch(5, 3), Touch(5, 4), Touch(5, 5), Touch(5, 7), Touch(5, 8), "press LevelEditorMenu OnPlayTestButtonPressed");
        Assert.Equal("Save the level before play testing it.", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "type SaveLoadMenu beta", "press SaveLoadMenu OnSavePressed", "wait 0.1");

        string playTest = "press LevelEditorMenu OnPlayTestButtonPressed";
        TestGame.Do(player, playTest, "press YesNoMenu OnYesPressed");
        Assert.Equal("A level needs at least 4 waves of enemies.", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "press LevelEditorMenu OnWaveSettingsButtonPressed");
        TestGame.Do(player, "press LevelSettingsMenu OnAddWave", "press LevelSettingsMenu OnAddWave", "press LevelSettingsMenu OnAddWave",
           "press LevelSettingsMenu CloseMenu", playTest, "press YesNoMenu OnYesPressed");
        Assert.Equal("Every wave needs at least one enemy.", TestGame.PopUpText());

        TestGame.Do(player, "press YesNoMenu OnYesPressed", Pick("Star"), Touch(5, 3), Touch(5, 4), Touch(5, 5), Touch(5, 7));
        Assert.Equal("Only 3 Star's are allowed per level", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed");
        Portals(player, 5, 4, 5, 8, "Purple");
        TestGame.Do(player, "press LevelEditorMenu OnWaveSettingsButtonPressed");
        for (int wave = 0; wave < 4; wave++)
        {
            TestGame.Do(player, "press LevelSettingsMenu/Wave_Selection SetSelection Wave " + (wave + 1), "press LevelSettingsMenu OnAddCreep");
        }
        TestGame.Do(player, "press LevelSettingsMenu CloseMenu", playTest, "press YesNoMenu OnYesPressed");
        Assert.Equal("A level needs 3 stars.", TestGame.PopUpText());                          // a star went under the start portal
        TestGame.Do(player, "press YesNoMenu OnYesPressed", Pick("Star"), Touch(5, 7), playTest, "press YesNoMenu OnYesPressed");
        Assert.Equal("Every start portal needs a clear path to its end portal.", TestGame.PopUpText());

        TestGame.Do(player, "press YesNoMenu OnYesPressed", Pick("Stone"), Touch(5, 6), "press LevelEditorMenu OnSaveButtonPressed", "wait 0.1", playTest);
        Assert.Equal("Play test this level?", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed");
        Assert.Equal("Main", player.Scene);
        Assert.True(PersistentData.Get().IsPlayTest);
        Assert.Equal("beta", PersistentData.Get().LevelToLoadFilenameNoExt);
        TestGame.Do(player, "press BattleMenu/Battle", "press StartGameMenu/StartButton");
        LevelPlayTests.Level.Food += 4;                                               // crystals picked up from kills
        LevelPlayTests.Level.Lives = 0;
        TestGame.Do(player, "wait 1");
        Assert.Equal(0UL, PersistentData.Get().NumCrystals);                          // a play test pays nothing
        TestGame.Do(player, "press ResultsMenu/MainMenu");                            // no ad before it in a play test
        Assert.Equal("MainMenu", player.Scene);

        player.Load("LevelEditor");                                                   // back, as the play test menu asks
        Assert.True(Cell(5, 4).IsStartPoint);
        Assert.Equal(4, Settings().WaveSettings.Count);
    }

    [Fact]
    public void CreepCrowPropTakesTheDragonsHitsAndPausesWhenTheLevelEnds()
    {
        // the first level with a creep crow on the grass beside the dragon's cell
        Player player = TestGame.Start("Main");
        FileHandler_dat files = new FileHandler_dat();
        LevelSaveData level = files.DeserializeFile<LevelSaveData>((TextAsset)Resources.Load("Levels/Level_0", typeof(TextAsset)));
        GridObjectSaveData crowProp = new GridObjectSaveData();
        crowProp.ObjectName = "CreepCrow";
        crowProp.Row = 17;
        crowProp.Col = 12;
        level.GridObjects.Add(crowProp);
        string path = Path.Combine(Application.persistentDataPath, "Crow.dat");
        Assert.True(files.Serialize(path, level));
        PersistentData.Get().SetLevelToLoadPath(path, false, false);
        player.Load("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue");
        LevelPlayTests.Hatch(player, new Vector3(12.5f, 0.0f, 16.5f), "Dragon_1");

        // when the level starts it is a creep that the dragon hits; the level's end pauses it with the others
        TestGame.Do(player, "press StartGameMenu/StartButton", "wait 8");
        Creep crow = LevelPlayTests.Factory.Creeps.Find(delegate(Creep c) { return c.m_Type == Creep.CreepType.CreepCrow; });
        Assert.True(crow.Health < GameDefines.StartingCreepCrowHealth);
        LevelPlayTests.Level.Lives = 0;
        TestGame.Do(player, "wait 1");
        Assert.True(LevelPlayTests.Level.LevelState is LevelControllerShowResultsState);
        Assert.False(crow.IsDead || crow.Animation.enabled);
    }
}
