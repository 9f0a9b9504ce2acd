// The host's part (stands in for the Unity player): loads scenes, steps frames at 30 per second and
// carries out the player's actions, one a line:
//   press <object> [message [argument]]   send a message to an active object (default OnClick), as NGUI does
//   tap <x> <z>                           tap the ground or grid at that world point (through Camera.main)
//   touch <x> <z>                         the same with a finger: a touch, and the mouse button it stands for
//   drag <item> <area>                    drag an item (NGUI's OnPress/OnDrag) onto an area and let it go there
//   key <KeyCode> [seconds]               press and release a key (held that many seconds)
//   wheel <notches>                       turn the mouse wheel, a notch a frame (up > 0, down < 0)
//   swipe <dx> <dy>                       drag a finger that many pixels across the screen from its middle
//   pinch <pixels>                        two fingers 600 pixels apart move that much further apart (< 0: closer)
//   type <object> <text>                  type into the input box under that object
//   wait <seconds>                        let that many seconds of frames pass
//   look                                  print the visible menus with their labels, the level's values, the camera
//   map                                   print the grid: its ground a row a line, and the objects on it
//   quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Player
{
    public const float FrameTime = 1f / 30f;

    string m_NextScene;

    public string Scene { get; private set; }

    public Player()
    {
        Host.LoadLevelRequested += delegate(string name) { m_NextScene = name; };
        // the mouse rests in the middle of the screen, away from the edges that scroll the camera
        Host.SetMousePosition(Middle(0f));
    }

    /// <summary>Unloads the current scene and builds the named one, then lets its first frames run.</summary>
    public void Load(string sceneName)
    {
        Host.UnloadScene();
        Host.Step(0f);
        Scene = sceneName;
        switch (sceneName)
        {
            case "MainMenu": MainMenuScene.Build(); break;
            case "Main": MainScene.Build(); break;
            case "LevelEditor": LevelEditorScene.Build(); break;
            default: throw new ArgumentException("No scene named " + sceneName);
        }
        Host.LevelLoaded(sceneName, (int)Enum.Parse(typeof(Utils.LevelNames), sceneName));
        Step(2);
    }

    /// <summary>Runs frames; a scene that Application.LoadLevel asked for is loaded between frames.</summary>
    public void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Step(FrameTime);
            if (m_NextScene != null)
            {
                string next = m_NextScene;
                m_NextScene = null;
                Load(next);
            }
        }
    }

    /// <summary>Lets the seconds of frames pass; while a request to the server is on its way they pass in
    /// real time, as in the player, so that its answer can come.</summary>
    public void Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
        {
            if (Host.RequestsInFlight) System.Threading.Thread.Sleep((int)(FrameTime * 1000f));
            Step(1);
        }
    }

    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try
            {
                Do(line, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
        }
    }

    public void Do(string line, TextWriter output)
    {
        string[] words = line.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "press":
                Press(words[1], words.Length > 2 ? words[2] : "OnClick", words.Length > 3 ? words[3] : null);
                break;
            case "tap":
                Tap(new Vector3(float.Parse(words[1]), 0f, float.Parse(words[2])));
                break;
            case "touch":
                FingerTap(new Vector3(float.Parse(words[1]), 0f, float.Parse(words[2])));
                break;
            case "drag":
                Drag(words[1], words[2]);
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                Host.SetKey(key, true);
                if (words.Length > 2) Wait(float.Parse(words[2]));
                else Step(1);
                Host.SetKey(key, false);
                Step(1);
                break;
            case "wheel":
                Wheel(int.Parse(words[1]));
                break;
            case "swipe":
                MoveFingers(new Vector2[] { Middle(0f) }, new Vector2[] { new Vector2(float.Parse(words[1]), float.Parse(words[2])) });
                break;
            case "pinch":
                float half = float.Parse(words[1]) * 0.5f;
                MoveFingers(new Vector2[] { Middle(-300f), Middle(300f) }, new Vector2[] { new Vector2(-half, 0f), new Vector2(half, 0f) });
                break;
            case "type":
                Type(words[1], line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim());
                break;
            case "wait":
                Wait(float.Parse(words[1]));
                break;
            case "look":
                output.Write(Look());
                break;
            case "map":
                output.Write(Map());
                break;
            default:
                throw new ArgumentException("unknown action " + words[0]);
        }
    }

    /// <summary>Finds an active object by name or path (Menu/Button).</summary>
    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    public void Press(string objectName, string message, string argument)
    {
        GameObject go = Find(objectName);
        // a click only reaches an enabled collider (a locked or switched off button)
        if (go.collider != null && !go.collider.enabled) throw new ArgumentException(objectName + " is disabled");
        if (argument == null) go.SendMessage(message);
        else go.SendMessage(message, argument);
        Step(1);
    }

    /// <summary>Drags an item as NGUI does: pressed, moved over the area (in its parent's plane) and released.</summary>
    public void Drag(string itemName, string areaName)
    {
        GameObject item = Find(itemName);
        GameObject area = Find(areaName);
        if (item.collider != null && !item.collider.enabled) throw new ArgumentException(itemName + " is disabled");
        Vector3 delta = area.transform.position - item.transform.position;
        item.SendMessage("OnPress", true);
        item.SendMessage("OnDrag", new Vector2(delta.x, delta.y));
        item.SendMessage("OnPress", false);
        Step(1);
    }

    /// <summary>Where the world point shows on the screen; a point off the screen can't be tapped.</summary>
    static Vector3 ScreenPoint(Vector3 worldPoint)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(worldPoint);
        if (screen.x <= 0f || screen.x >= Screen.width || screen.y <= 0f || screen.y >= Screen.height)
        {
            throw new ArgumentException(worldPoint.x + " " + worldPoint.z + " is off the screen");
        }
        return screen;
    }

    /// <summary>A tap on the ground: the finger goes down over the point for a frame and comes up.</summary>
    public void Tap(Vector3 worldPoint)
    {
        Vector3 screen = ScreenPoint(worldPoint);
        Host.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
        Step(1);
        Host.SetMouseButton(0, true);
        Step(1);
        Host.SetMouseButton(0, false);
        Step(1);
    }

    /// <summary>A finger's tap on the ground: as on a device, the touch (began, then ended) comes with the
    /// mouse button that it stands for.</summary>
    public void FingerTap(Vector3 worldPoint)
    {
        Vector3 screen = ScreenPoint(worldPoint);
        Touch touch = new Touch();
        touch.position = new Vector2(screen.x, screen.y);
        Host.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
        Step(1);
        touch.phase = TouchPhase.Began;
        Host.SetTouches(touch);
        Host.SetMouseButton(0, true);
        Step(1);
        touch.phase = TouchPhase.Ended;
        Host.SetTouches(touch);
        Host.SetMouseButton(0, false);
        Step(1);
        Host.SetTouches();
    }

    /// <summary>The wheel turned a notch (a tenth on the axis) a frame, then still.</summary>
    public void Wheel(int notches)
    {
        for (int i = 0; i < Mathf.Abs(notches); i++)
        {
            Host.SetAxis("Mouse ScrollWheel", notches > 0 ? 0.1f : -0.1f);
            Step(1);
        }
        Host.SetAxis("Mouse ScrollWheel", 0f);
        Step(1);
    }

    /// <summary>A point on the screen's middle row, that far from its middle.</summary>
    static Vector2 Middle(float x)
    {
        return new Vector2(Screen.width * 0.5f + x, Screen.height * 0.5f);
    }

    /// <summary>Fingers put down at the screen points, moved by the distances over ten frames and lifted.</summary>
    public void MoveFingers(Vector2[] starts, Vector2[] distances)
    {
        const int frames = 10;
        Touch[] touches = new Touch[starts.Length];
        for (int i = 0; i <= frames; i++)
        {
            for (int f = 0; f < touches.Length; f++)
            {
                Vector2 step = distances[f] * (1f / frames);
                touches[f].position = new Vector2(starts[f].x + step.x * i, starts[f].y + step.y * i);
                touches[f].deltaPosition = i == 0 ? Vector2.zero : step;
                touches[f].phase = i == 0 ? TouchPhase.Began : (i < frames ? TouchPhase.Moved : TouchPhase.Ended);
            }
            Host.SetTouches(touches);
            Step(1);
        }
        Host.SetTouches();
    }

    public void Type(string objectName, string text)
    {
        UIInput input = Find(objectName).GetComponentInChildren<UIInput>();
        if (input == null || !input.enabled) throw new ArgumentException("no input box in " + objectName);
        input.text = text;
        Step(1);
    }

    /// <summary>The grid from its last row down: a cell's ground is '.' (none), '#' (cliff), 'o' (stone) or 'g' (grass), in
    /// upper case on a level above the ground; then each prop with its row, column and meta data.</summary>
    public string Map()
    {
        AceGrid grid = GameObject.FindObjectOfType<AceGrid>();
        StringBuilder text = new StringBuilder();
        StringBuilder props = new StringBuilder();
        for (int row = grid.NumRows - 1; row >= 0; row--)
        {
            text.Append(row.ToString("00") + " ");
            for (int col = 0; col < grid.NumCols; col++)
            {
                GridCell cell = grid.GetCellData(row, col);
                GridObject ground = (cell.HasProp && cell.CellProp.Level > 0) ? cell.CellProp : cell.CellTerrain;
                char c = ground == null ? '.' : (ground.IsCliff ? '#' : (ground.ObjectType == GridObject.GridObjectType.Grass ? 'g' : 'o'));
                text.Append(ground != null && ground.Level > 0 ? char.ToUpper(c == '#' ? '%' : c) : c);
                if (cell.HasProp && cell.CellProp.Level == 0 && cell.PropIsSource)
                {
                    props.Append(" " + cell.CellProp.DisplayName + " " + row + "," + col + (string.IsNullOrEmpty(cell.CellProp.MetaData) ? "" : " (" + cell.CellProp.MetaData + ")") + ";");
                }
            }
            text.AppendLine();
        }
        text.AppendLine("props:" + props);
        return text.ToString();
    }

    /// <summary>The visible menus with their buttons and labels, and in a level its values.</summary>
    public string Look()
    {
        StringBuilder text = new StringBuilder();
        foreach (AceMenu menu in GameObject.FindObjectsOfType<AceMenu>())
        {
            if (!menu.gameObject.activeInHierarchy) continue;
            text.Append("[" + menu.name + "]");
            foreach (MenuItemButton button in menu.GetComponentsInChildren<MenuItemButton>())
            {
                text.Append(" <" + button.name + (button.m_Button != null && !button.m_Button.isEnabled ? " off" : "") + ">");
            }
            foreach (ToggleButton toggle in menu.GetComponentsInChildren<ToggleButton>())
            {
                text.Append(" <" + toggle.name + (toggle.IsChecked ? " on" : " off") + ">");
            }
            foreach (UILabel label in menu.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text)) text.Append(" \"" + label.text + "\"");
            }
            text.AppendLine();
        }
        AceLevelController level = GameObject.FindObjectOfType<AceLevelController>();
        if (level != null)
        {
            FieldInfo wave = typeof(AceLevelController).GetField("m_nActiveWaveID", BindingFlags.NonPublic | BindingFlags.Instance);
            text.AppendLine(string.Format("magic {0} crystals {1} lives {2} score {3} wave {4}/{5} state {6}",
                level.Currency, level.Food, level.Lives, level.Score, (int)wave.GetValue(level) + 1,
                level.m_WaveManager.NumWaves, level.LevelState == null ? "-" : level.LevelState.GetType().Name));
            // where the dragons and the live creeps are (ground x z), to aim at them
            StringBuilder units = new StringBuilder();
            if (AceLevelController.EntityFactory != null)
            {
                foreach (Tower tower in AceLevelController.EntityFactory.Towers)
                {
                    units.Append(string.Format("dragon {0} level {1} at {2:0.0} {3:0.0}; ", tower.m_Type, tower.Level, tower.transform.position.x, tower.transform.position.z));
                }
                foreach (Creep creep in AceLevelController.EntityFactory.Creeps)
                {
                    if (!creep.IsDead) units.Append(string.Format("creep {0} at {1:0.0} {2:0.0}; ", creep.m_Type, creep.transform.position.x, creep.transform.position.z));
                }
            }
            if (units.Length > 0) text.AppendLine(units.ToString());
        }
        AceRTSCamera camera = GameObject.FindObjectOfType<AceRTSCamera>();
        if (camera != null)
        {
            Vector3 position = camera.transform.position;
            text.AppendLine(string.Format("camera at {0:0.0} {1:0.0} {2:0.0}", position.x, position.y, position.z));
        }
        return text.ToString();
    }
}
