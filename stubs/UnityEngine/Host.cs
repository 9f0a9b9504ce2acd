// Stand-in for the Unity player's side of the engine (not Unity API): what the example host and the tests
// use to drive the engine stand-in: step frames, feed input, make prefabs, and switch scenes when the
// code calls Application.LoadLevel.
using System;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Whether WWW requests are on their way (they take real time, which frames stepped by a host don't).</summary>
        public static bool RequestsInFlight { get { return WWW.AnyInFlight; } }

        /// <summary>Raised with the scene's name when the code calls Application.LoadLevel (at the end of
        /// the frame). The handler unloads the scene and builds the next one.</summary>
        public static event Action<string> LoadLevelRequested;

        /// <summary>Runs one frame: time advances by deltaTime * Time.timeScale; then input edges, Start,
        /// FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys.</summary>
        public static void Step(float deltaTime)
        {
            Engine.Step(deltaTime);
        }

        internal static void RequestLevel(string name)
        {
            if (LoadLevelRequested != null) LoadLevelRequested(name);
        }

        /// <summary>Tells the scripts that the scene is loaded: sets Application.loadedLevelName and sends
        /// OnLevelWasLoaded(index) to every live script.</summary>
        public static void LevelLoaded(string name, int index)
        {
            Application.s_LoadedLevelName = name;
            Engine.SendToAll("OnLevelWasLoaded", index);
        }

        /// <summary>Destroys every root object not marked DontDestroyOnLoad (prefabs stay), as a level switch does.</summary>
        public static void UnloadScene()
        {
            Engine.DestroyScene(false);
        }

        /// <summary>Destroys everything and resets time, input, random numbers and the
        /// LoadLevelRequested handlers, for a fresh test; PlayerPrefs are read again from GAME_DATA_DIR.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
            GUI.color = Color.white;
            LoadLevelRequested = null;
        }

        /// <summary>Turns an object built in code into a prefab asset: it leaves the scene (no messages, not
        /// found by Find*), counts as saved active, and Instantiate makes live copies of it. Call it on the
        /// new empty object before adding components and children, or build under an inactive object first
        /// (an object active in the scene gets Awake as soon as a component is added).</summary>
        public static void MakePrefab(GameObject go)
        {
            go.transform.parent = null;
            go.m_IsPrefab = true;
            go.m_ActiveSelf = true;
            Engine.RefreshTree(go);
        }

        // Input ----------------------------------------------------------------------------------

        public static void SetMousePosition(Vector3 position) { Input.SetMousePosition(position); }
        public static void SetMouseButton(int button, bool held) { Input.SetMouseButton(button, held); }
        public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
        public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }
    }
}
