using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameServerStandIn;
using UnityEngine;

/// <summary>
/// Starts the game for a test as the example host does: a fresh data folder (no saved progress),
/// a fresh engine, and the named scene built by the host's scene builders; and the steps the tests share.
/// </summary>
public static class TestGame
{
    public static Player Start(string scene)
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "epic-dragons-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        return Restart(scene);
    }

    /// <summary>The game started again on the same data folder, as a new run of the program.</summary>
    public static Player Restart(string scene)
    {
        Host.Reset();
        typeof(PersistentData).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AceSound.MusicVolume = 1.0f;
        AceSound.SfxVolume = 1.0f;
        Player player = new Player();
        player.Load(scene);
        return player;
    }

    public static void Do(Player player, params string[] lines)
    {
        foreach (string line in lines)
        {
            player.Do(line, Console.Out);
        }
    }

    /// <summary>The yes/no pop-up's text while it is shown.</summary>
    public static string PopUpText()
    {
        YesNoMenu menu = UnityEngine.Object.FindObjectOfType<YesNoMenu>();
        return menu.m_MainPanel.gameObject.activeSelf ? menu.m_TextItems[0].Text : string.Empty;
    }

    /// <summary>The game's server stand-in on a free local port, which GAME_SERVER_URL names.</summary>
    public static GameServer StartServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        GameServer server = GameServer.Start(port, Path.Combine(Path.GetTempPath(), "epic-dragons-server-" + Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        return server;
    }

    /// <summary>Runs frames (the WWW requests run in the background) until the condition holds.</summary>
    public static void WaitUntil(Player player, Func<bool> condition)
    {
        DateTime giveUp = DateTime.Now.AddSeconds(20);
        while (!condition() && DateTime.Now < giveUp)
        {
            player.Step(1);
            Thread.Sleep(5);
        }
        Xunit.Assert.True(condition());
    }
}
