using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game for a test as the example host does: a fresh data folder (no saved progress),
/// a fresh engine, and the named scene built by the host's scene builders.
/// </summary>
public static class TestGame
{
    public static Player Start(string scene)
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "epic-dragons-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Host.Reset();
        typeof(PersistentData).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Player player = new Player();
        player.Load(scene);
        return player;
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
