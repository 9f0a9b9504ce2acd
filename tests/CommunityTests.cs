using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Community levels through the project's own LevelDispatcher (and LevelRater, EpicDragonsUserStats) against
// the game's server stand-in, started in-process on a free local port that GAME_SERVER_URL names.
public class CommunityTests : IDisposable
{
    private GameServer m_Server;
    private GameObject m_Object;

    public CommunityTests()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        m_Server = GameServer.Start(port, Path.Combine(Path.GetTempPath(), "epic-dragons-server-" + Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        m_Object = new GameObject("Community");
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(m_Object);
        Host.Step(0.02f);
        m_Server.Stop();
    }

    // Steps frames (the WWW requests run in the background) until the condition holds.
    private static void WaitUntil(Func<bool> condition)
    {
        DateTime giveUp = DateTime.Now.AddSeconds(20);
        while (!condition() && DateTime.Now < giveUp)
        {
            Host.Step(0.02f);
            Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    private int Upload(LevelDispatcher dispatcher, string name, string creator, byte[] mapData)
    {
        int createdId = 0;
        bool done = false;
        dispatcher.UploadLevel(delegate(bool success, int id, string error) { Assert.True(success, error); createdId = id; done = true; },
                               name, "Desert", creator, "GameCenter", -1, 1, mapData, new Texture2D(64, 32), true);
        WaitUntil(delegate() { return done; });
        return createdId;
    }

    private List<CommunityLevel.CommunityLevelData> List(LevelDispatcher dispatcher, LevelDispatcher.SortingCategory category, bool ascending,
                                                         bool ownedOnly, List<int> owned, out int total)
    {
        List<CommunityLevel.CommunityLevelData> levels = null;
        int count = 0;
        dispatcher.RequestLevelList(0, 5, category, ascending, string.Empty, ownedOnly, owned,
                                    delegate(bool success, List<CommunityLevel.CommunityLevelData> received, int totalNumLevels)
                                    {
                                        Assert.True(success);
                                        levels = received;
                                        count = totalNumLevels;
                                    });
        WaitUntil(delegate() { return levels != null; });
        total = count;
        return levels;
    }

    [Fact]
    public void UploadListDownloadAndRate()
    {
        LevelDispatcher dispatcher = m_Object.AddComponent<LevelDispatcher>();
        LevelRater rater = m_Object.AddComponent<LevelRater>();
        byte[] alphaData = new byte[] { 1, 2, 3, 4, 5 };
        int alpha = Upload(dispatcher, "Alpha", "tester", alphaData);
        int beta = Upload(dispatcher, "Beta", "tester", new byte[] { 9, 8, 7 });
        Assert.NotEqual(alpha, beta);

        int total;
        List<CommunityLevel.CommunityLevelData> newest = List(dispatcher, LevelDispatcher.SortingCategory.id, false, false, new List<int>(), out total);
        Assert.Equal(2, total);
        Assert.Equal("Beta", newest[0].m_Name);
        Assert.Equal("tester", newest[0].m_Creator);
        Assert.Equal("Alpha", List(dispatcher, LevelDispatcher.SortingCategory.name, true, false, new List<int>(), out total)[0].m_Name);
        Assert.Single(List(dispatcher, LevelDispatcher.SortingCategory.id, true, true, new List<int> { beta }, out total));

        // the picture is served under the level's image URL
        WWW picture = new WWW(newest[1].m_MapImageUrl);
        WaitUntil(delegate() { return picture.isDone; });
        Assert.Equal(64, picture.texture.width);

        byte[] downloaded = null;
        dispatcher.DownloadLevel(alpha, delegate(byte[] levelData) { downloaded = levelData; });
        WaitUntil(delegate() { return downloaded != null; });
        Assert.Equal(alphaData, downloaded);

        rater.RateLevel(alpha, 5, 2);
        rater.RateLevel(alpha, 2, 4);
        WaitUntil(delegate() { return m_Server.Store.Get(alpha).Ratings.Count == 2; });

        CommunityLevel.CommunityLevelData best = List(dispatcher, LevelDispatcher.SortingCategory.avg_rating, false, false, new List<int>(), out total)[0];
        Assert.Equal(alpha, best.m_Id);
        Assert.Equal(3.5f, best.m_Rating);
        Assert.Equal(3.0f, best.m_Difficulty);
        Assert.Equal(1, best.m_TotalDownloads);
    }

    [Fact]
    public void UserStatsAndCreatorPayment()
    {
        LevelDispatcher dispatcher = m_Object.AddComponent<LevelDispatcher>();
        EpicDragonsUserStats userStats = m_Object.AddComponent<EpicDragonsUserStats>();
        int level = Upload(dispatcher, "Gamma", "maker", new byte[] { 4, 2 });
        byte[] downloaded = null;
        dispatcher.DownloadLevel(level, delegate(byte[] levelData) { downloaded = levelData; });
        WaitUntil(delegate() { return downloaded != null; });

        EpicDragonsUserStats.EDUserStats stats = null;
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("creator", "maker");
        args.Add("platform", "GameCenter");
        userStats.GetServerInfo(delegate(AceServerInfo.ServerInfo info) { stats = (EpicDragonsUserStats.EDUserStats)info; }, args);
        WaitUntil(delegate() { return stats != null; });
        Assert.Equal(1, stats.NumLevelsCreated);
        Assert.Equal(1, stats.NumCommunityDownloads);

        int payment = -1;
        userStats.GetCreatorPayment("maker", delegate(int paid, int numDownloads) { payment = paid; Assert.Equal(1, numDownloads); });
        WaitUntil(delegate() { return payment >= 0; });
        Assert.Equal(stats.AverageLevelPrice * LevelStore.CreatorSharePercent / 100, payment);

        payment = -1;
        userStats.GetCreatorPayment("maker", delegate(int paid, int numDownloads) { payment = paid; });
        WaitUntil(delegate() { return payment >= 0; });
        Assert.Equal(0, payment);
    }
}
