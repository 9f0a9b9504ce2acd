// The host's part: stands in for the Unity player. It builds the scene that it is named from the
// project's real classes (as the scene file would hold them, art blank), steps frames, and reads one
// player action a line from standard input. Application.LoadLevel switches the scene.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Player player = new Player();
        player.Load(args.Length > 0 ? args[0] : "MainMenu");
        player.Run(Console.In, Console.Out);
        return 0;
    }
}
