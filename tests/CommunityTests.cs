using System;
using System.IO;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Community levels through the scenes as the program joins them, against the game's server stand-in (started
// in-process on a free local port that GAME_SERVER_URL names): feedback and uploads from the level editor,
// browsing, buying, downloading and playing in the main menu's community menu.
public class CommunityTests : IDisposable
{
    private GameServer m_Server;

    public CommunityTests()
    {
        m_Server = TestGame.StartServer();
    }

    public void Dispose()
    {
        BillingService.AnswerPaid = false;
        Thread.Sleep(100);      // an answer that the server is sending goes out before it stops
        m_Server.Stop();
    }

    // The names of the community menu's list, once both levels are listed.
    private static string Listed(Player player)
    {
        string list = string.Empty;
        TestGame.WaitUntil(player, delegate()
        {
            CommunityLevelListItem[] items = GameObject.Find("CommunityMenu/Grid").GetComponentsInChildren<CommunityLevelListItem>();
            list = items.Length == 2 ? items[0].m_NameLabel.text + " " + items[1].m_NameLabel.text : string.Empty;
            return list.Length > 0;
        });
        return list;
    }

    private static byte[] ShippedLevel(int id)
    {
        return ((TextAsset)Resources.Load("Levels/Level_" + id, typeof(TextAsset))).bytes;
    }

    [Fact]
    public void FeedbackFromTheEditorReachesTheServer()
    {
        Player player = TestGame.Start("LevelEditor");
        TestGame.Do(player, "press LevelEditorMenu/Feedback", "type FeedbackMenu More trees please", "press FeedbackMenu/Submit");

        TestGame.WaitUntil(player, delegate() { return m_Server.Store.NumFeedback == 1; });
        Assert.DoesNotContain("[FeedbackMenu]", player.Look());
    }

    [Fact]
    public void UploadChecksTheRulesAndGivesCrystalsForTheFirstUploadOnly()
    {
        // a level that its play test has perfected, as the Main scene saves it back
        Player player = TestGame.Start("LevelEditor");
        string folder = Path.Combine(Application.persistentDataPath, "Created");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "meadow" + SaveLoadMenu.SaveFileExtension);
        FileHandler_dat files = new FileHandler_dat();
        File.WriteAllBytes(path, ShippedLevel(0));
        LevelSaveData level = files.DeserializeFile<LevelSaveData>(path);
        level.LevelSettings.HasBeenPerfected = true;
        files.Serialize(path, level);

        string[] upload = { "press LevelEditorMenu OnUploadLevelButtonPressed", "press YesNoMenu OnYesPressed", "press LevelNameMenu/Submit" };
        TestGame.Do(player, "press LevelEditorMenu OnOpenButtonPressed", "press SaveLoadMenu/Grid/meadow", "press SaveLoadMenu/Open");
        TestGame.Do(player, upload);
        Assert.Equal("Unlock the highlands theme to share levels made with it.", TestGame.PopUpText());

        BillingService.AnswerPaid = true;
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "press LevelEditorMenu OnThemeButtonPressed",
                    "press LevelEditorMenu/ThemeSelectPanel/highlands/BuyButton");
        Assert.Equal("Highlands", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnYesPressed");
        Assert.True(PersistentData.Get().IsThemeUnlocked(EpicDragonsStoreProductStock.Themes.highlands));
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "press LevelEditorMenu/ThemeSelectPanel/Close");

        TestGame.Do(player, upload);
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Show your name"); });
        Assert.Equal("Show your name, LocalPlayer, as the author of this level?", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu/MainPanel/No");
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Your level"); });
        Assert.Equal("Your level has been shared! You earned 25 crystals.", TestGame.PopUpText());
        Assert.Equal(25UL, PersistentData.Get().NumCrystals);
        LevelRecord shared = m_Server.Store.Get(1);
        Assert.Equal("Meadow Path", shared.Name);
        Assert.False(shared.ShowCreator);
        Assert.Equal(1, files.DeserializeFile<LevelSaveData>(path).LevelSettings.LevelId);   // saved with its id

        TestGame.Do(player, "press YesNoMenu OnYesPressed");
        TestGame.Do(player, upload);
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Show your name"); });
        TestGame.Do(player, "press YesNoMenu OnYesPressed");
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Your level"); });
        Assert.Equal("Your level has been updated!", TestGame.PopUpText());
        Assert.Equal(25UL, PersistentData.Get().NumCrystals);
        Assert.Null(m_Server.Store.Get(2));
        Assert.True(m_Server.Store.Get(1).ShowCreator);
    }

    [Fact]
    public void CommunityLevelsAreBrowsedByCategoryBoughtWithCrystalsDownloadedAndPlayed()
    {
        m_Server.Store.Upload(-1, "Zeta", "highlands", "maker", "GameCenter", true, 0, ShippedLevel(1), null).Ratings.Add(5);
        m_Server.Store.Upload(-1, "Alpha", "highlands", "maker", "GameCenter", false, 0, ShippedLevel(0), null).Ratings.Add(2);
        Player player = TestGame.Start("MainMenu");
        TestGame.Do(player, "press MainMenu/Community");
        Assert.Equal("Alpha Zeta", Listed(player));                                   // the newest first
        TestGame.Do(player, "press CommunityMenu/SortByRating");
        Assert.Equal("Alpha Zeta", Listed(player));                                   // each press turns the order
        TestGame.Do(player, "press CommunityMenu/SortByRating");
        Assert.Equal("Zeta Alpha", Listed(player));
        TestGame.Do(player, "press CommunityMenu/SortByName");
        Assert.Equal("Alpha Zeta", Listed(player));

        TestGame.Do(player, "press CommunityMenu/Grid/LevelListItem(Clone)");
        string details = player.Look();
        Assert.Contains("[LevelDetails] <Buy>", details);
        Assert.Contains("\"Alpha\" \"highlands\" \"200\"", details);
        Assert.Contains("\"Anonymous\"", details);

        string[] buy = { "press LevelDetails/BuyOption/Buy", "press YesNoMenu OnNoPressed" };   // crystals, not an ad
        TestGame.Do(player, buy);
        Assert.StartsWith("You don't have enough crystals", TestGame.PopUpText());
        TestGame.Do(player, "press YesNoMenu OnNoPressed");                              // refused: charged once after
        PersistentData.Get().DepositCrystals(250);
        m_Server.Stop();                                                                 // the server is down: not bought
        TestGame.Do(player, buy);
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Alpha couldn't be downloaded"); });
        TestGame.Do(player, "press YesNoMenu OnYesPressed", "press CommunityMenu/Grid/LevelListItem(Clone)");
        Assert.Contains("[LevelDetails] <Buy>", player.Look());
        m_Server = GameServer.Start(GameServer.PortFromEnvironment(), Path.GetDirectoryName(m_Server.Store.MapFolder));
        TestGame.Do(player, buy);
        TestGame.WaitUntil(player, delegate() { return TestGame.PopUpText().StartsWith("Alpha is yours"); });
        Assert.Equal(50UL, PersistentData.Get().NumCrystals);
        Assert.Equal(1, m_Server.Store.Get(2).Downloads);
        string downloaded = PersistentData.Get().LevelToLoadPath;
        Assert.Equal(ShippedLevel(0), File.ReadAllBytes(downloaded));

        TestGame.Do(player, "press YesNoMenu OnYesPressed", "press LevelDetails/PlayOption/Play");
        Assert.Equal("Main", player.Scene);
        Assert.True(PersistentData.Get().IsCommunityLevel);
        Assert.Equal(2, PersistentData.Get().CurrentLevelId);
        Assert.Equal(downloaded, PersistentData.Get().LevelToLoadPath);
    }
}
