// Stand-in for the Unity engine's Application (UnityEngine): the data folder (GAME_DATA_DIR), the
// program's folder as dataPath, and LoadLevel, which hands the scene's name to the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_LoadedLevelName = "";
        static string s_RequestedLevel;

        /// <summary>The folder named by GAME_DATA_DIR (made if missing); without it, a folder in the temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "EpicDragons");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static bool isPlaying { get { return true; } }

        public static string loadedLevelName { get { return s_LoadedLevelName; } }

        /// <summary>Asks the host for the scene; inside a frame the switch happens when the frame ends.</summary>
        public static void LoadLevel(string name)
        {
            if (Engine.s_InStep) s_RequestedLevel = name;
            else Host.RequestLevel(name);
        }

        internal static void RaisePendingLevel()
        {
            string name = s_RequestedLevel;
            s_RequestedLevel = null;
            if (name != null) Host.RequestLevel(name);
        }

        internal static void Reset()
        {
            s_RequestedLevel = null;
            s_LoadedLevelName = "";
        }
    }
}
