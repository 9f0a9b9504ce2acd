using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The main menu scene as the example host builds it: options, credits, worlds, levels, user stats and the
// debug menu, through the buttons the scene wires (press Menu/Button) and the menus' handlers.
public class MainMenuTests
{
    private static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    private static bool IsChecked(string path)
    {
        return GameObject.Find(path).GetComponent<ToggleButton>().IsChecked;
    }

    [Fact]
    public void OptionsAreAppliedAndKeptAcrossRuns()
    {
        Player player = TestGame.Start("MainMenu");
        player.Do("press MainMenu/Options", Console.Out);
        Assert.True(IsChecked("OptionsMenu/Music"));

        player.Do("press OptionsMenu/Music", Console.Out);
        player.Do("press OptionsMenu/Ok", Console.Out);
        Assert.False(Shown("OptionsMenu"));
        Assert.True(AceSound.IsVolumeOff(false));
        Assert.False(AceSound.IsVolumeOff(true));
        Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);

        // cancelled changes are not applied
        player.Do("press MainMenu/Options", Console.Out);
        player.Do("press OptionsMenu/Sfx", Console.Out);
        player.Do("press OptionsMenu/Back", Console.Out);
        Assert.False(AceSound.IsVolumeOff(true));

        player = TestGame.Restart("MainMenu");
        player.Do("press MainMenu/Options", Console.Out);
        Assert.False(IsChecked("OptionsMenu/Music"));
        Assert.True(IsChecked("OptionsMenu/Sfx"));
        Assert.True(AceSound.IsVolumeOff(false));
    }

    [Fact]
    public void CreditsOpenOverTheMainMenuAndClose()
    {
        Player player = TestGame.Start("MainMenu");
        player.Do("press MainMenu CreditsButtonPressed", Console.Out);
        Assert.Contains("[CreditsMenu]", player.Look());
        Assert.True(Shown("MainMenu"));

        player.Do("key Escape", Console.Out);
        Assert.False(Shown("CreditsMenu"));
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void WorldsAreLockedUntilTheirStarsAreCollected()
    {
        Player player = TestGame.Start("MainMenu");
        player.Do("press MainMenu/Play", Console.Out);
        Assert.False(Shown("MainMenu"));
        Assert.Contains("<Highlands> <Snow off> <Lock> <Desert off> <Lock> <Back> \"45\" \"90\"", player.Look());
        Assert.Throws<ArgumentException>(delegate() { player.Do("press ThemeSelectionMenu/Snow", Console.Out); });

        // 45 stars: fifteen levels with three each open the second world, not the third
        for (int i = 0; i < 15; i++)
        {
            LevelMetaData metaData = PersistentData.Get().GetMetaData(i, false);
            metaData.StarsCollected = 3;
            PersistentData.Get().SetMetaData(metaData);
        }
        PersistentData.Get().SavePlayerData();

        player = TestGame.Restart("MainMenu");
        player.Do("press MainMenu/Play", Console.Out);
        Assert.Contains("<Highlands> <Snow> <Desert off> <Lock> <Back> \"90\"", player.Look());
        player.Do("press ThemeSelectionMenu/Snow", Console.Out);
        Assert.True(Shown("LevelSelectionMenu"));
        Assert.Equal("snow", GameObject.Find("LevelSelectionMenu/Theme").GetComponent<UISlicedSprite>().spriteName);

        player.Do("press LevelSelectionMenu/Back", Console.Out);
        player.Do("press ThemeSelectionMenu/Back", Console.Out);
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("ThemeSelectionMenu"));
    }

    [Fact]
    public void OnlyUnlockedLevelsArePlayedAndTheChosenOneLoadsMain()
    {
        Player player = TestGame.Start("MainMenu");
        LevelCache cache = UnityEngine.Object.FindObjectOfType<LevelCache>();
        int numShown = Math.Min(20, cache.NumLevels);
        player.Do("press MainMenu/Play", Console.Out);
        player.Do("press ThemeSelectionMenu/Highlands", Console.Out);

        Assert.Equal(numShown, UnityEngine.Object.FindObjectsOfType<LevelUI>().Length);
        Assert.Equal("0 / " + (numShown * 3), GameObject.Find("LevelSelectionMenu/StarsEarned").GetComponent<AceMenuItemText>().Text);
        if (numShown > 1)
        {
            Assert.False(Shown("LevelSelectionMenu/Level2/Play"));
            Assert.True(Shown("LevelSelectionMenu/Level2/LockIcon"));
        }
        if (numShown > 0)
        {
            Assert.Equal("1", GameObject.Find("LevelSelectionMenu/Level1/Play").GetComponent<MenuItemButton>().ButtonText);
            player.Do("press LevelSelectionMenu/Level1/Play", Console.Out);
            Assert.Equal("Main", player.Scene);
            Assert.Equal(0, PersistentData.Get().CurrentLevelId);
            Assert.Same(cache.GetLevel(0), PersistentData.Get().LevelToLoad);
        }
    }

    [Fact]
    public void UserStatsShowTheServersNumbersAndPayTheCreator()
    {
        GameServer server = TestGame.StartServer();
        try
        {
            // two downloads of a level that the local Game Center player shared (price 300: one premium prop)
            LevelRecord level = server.Store.Upload(-1, "Gorge", "Desert", GameCenterManager.LocalPlayerAlias, "GameCenter", true, 1, new byte[] { 1, 2 }, null);
            server.Store.Download(level.Id);
            server.Store.Download(level.Id);

            Player player = TestGame.Start("MainMenu");
            player.Do("press MainMenu/UserStats", Console.Out);
            TestGame.WaitUntil(player, delegate() { return Shown("YesNoMenu/MainPanel"); });
            Assert.Equal("Your levels earned you 60 crystals! 2 people downloaded them.", TestGame.PopUpText());
            Assert.Equal(60UL, PersistentData.Get().NumCrystals);
            Assert.False(Shown("UserStatsMenu/StatTexts"));

            player.Do("press YesNoMenu/MainPanel/Ok", Console.Out);
            Assert.Contains("\"Levels created\" \"1\" \"Downloads\" \"2\" \"Player\" \"LocalPlayer\" \"Crystals from sharing\" \"60\"", player.Look());

            // paid once: opening the stats again pays nothing more
            player.Do("press UserStatsMenu/Back", Console.Out);
            player.Do("press MainMenu/UserStats", Console.Out);
            TestGame.WaitUntil(player, delegate() { return Shown("UserStatsMenu/StatTexts") && !Host.RequestsInFlight; });
            player.Wait(0.2f);
            Assert.False(Shown("YesNoMenu/MainPanel"));
            Assert.Equal(60UL, PersistentData.Get().NumCrystals);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void DebugTogglesLockAndUnlockAndAreSaved()
    {
        Player player = TestGame.Start("MainMenu");
        PersistentData.Get().SetHighestUnlockedLevel(2u, "highlands");                        // Level1 and Level2 won
        player.Do("press MainMenu/Debug", Console.Out);
        Assert.True(IsChecked("DebugMenu/Grid/00_Dragon_Fire"));
        Assert.False(IsChecked("DebugMenu/Grid/03_Dragon_Lightning"));

        player.Do("press DebugMenu/Grid/03_Dragon_Lightning", Console.Out);
        player.Do("press DebugMenu/Grid/00_Dragon_Fire", Console.Out);
        player.Do("press DebugMenu/Grid/06_Slot_AbilitySlot1", Console.Out);
        player.Do("press DebugMenu/PlusCrystals", Console.Out);
        player.Do("press DebugMenu/PlusLevel", Console.Out);
        Assert.Equal("1", GameObject.Find("DebugMenu/LevelUnlocked").GetComponent<AceMenuItemText>().Text);
        Assert.Equal(2u, PersistentData.Get().GetHighestUnlockedLevelByWorld("highlands"));   // what was won stays unlocked
        Assert.True(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Lightning));
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Fire));
        player.Do("press DebugMenu/Apply", Console.Out);
        Assert.False(Shown("DebugMenu"));

        // shown again after a new run: what was locked stays locked
        player = TestGame.Restart("MainMenu");
        player.Do("press MainMenu/Debug", Console.Out);
        Assert.False(IsChecked("DebugMenu/Grid/00_Dragon_Fire"));
        Assert.True(IsChecked("DebugMenu/Grid/03_Dragon_Lightning"));
        Assert.True(IsChecked("DebugMenu/Grid/06_Slot_AbilitySlot1"));
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Fire));
        Assert.Equal("100", GameObject.Find("DebugMenu/Crystals").GetComponent<AceMenuItemText>().Text);
        player.Do("press DebugMenu/PlusLevel", Console.Out);                          // every world one level higher
        Assert.Equal("2", GameObject.Find("DebugMenu/LevelUnlocked").GetComponent<AceMenuItemText>().Text);
        Assert.Equal(2u, PersistentData.Get().GetHighestUnlockedLevelByWorld("desert"));
    }
}
