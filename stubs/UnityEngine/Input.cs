// Stand-in for the Unity engine's Input (UnityEngine): mouse, keys, touches and axes ("Mouse ScrollWheel") as
// the host feeds them (Host.SetMousePosition, SetMouseButton, SetKey, SetTouches, SetAxis). A press or release
// shows in GetMouseButtonDown/Up and GetKeyDown during the one frame after it happened.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        class ButtonState
        {
            public bool m_Held;
            public bool m_PendingDown, m_PendingUp; // happened since the last frame began
            public bool m_Down, m_Up;               // seen during this frame
        }

        static Vector3 s_MousePosition;
        static ButtonState[] s_Mouse = new ButtonState[] { new ButtonState(), new ButtonState(), new ButtonState() };
        static Dictionary<KeyCode, ButtonState> s_Keys = new Dictionary<KeyCode, ButtonState>();
        static Touch[] s_Touches = new Touch[0];
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return s_Mouse[button].m_Held; }
        public static bool GetMouseButtonDown(int button) { return s_Mouse[button].m_Down; }
        public static bool GetMouseButtonUp(int button) { return s_Mouse[button].m_Up; }

        public static bool GetKey(KeyCode key) { return Key(key).m_Held; }
        public static bool GetKeyDown(KeyCode key) { return Key(key).m_Down; }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0.0f;
        }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        static ButtonState Key(KeyCode key)
        {
            ButtonState b;
            if (!s_Keys.TryGetValue(key, out b))
            {
                b = new ButtonState();
                s_Keys[key] = b;
            }
            return b;
        }

        static void Set(ButtonState b, bool held)
        {
            if (held && !b.m_Held) b.m_PendingDown = true;
            if (!held && b.m_Held) b.m_PendingUp = true;
            b.m_Held = held;
        }

        static void Begin(ButtonState b)
        {
            b.m_Down = b.m_PendingDown;
            b.m_Up = b.m_PendingUp;
            b.m_PendingDown = false;
            b.m_PendingUp = false;
        }

        // Fed by Host --------------------------------------------------------------------------

        internal static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
        internal static void SetMouseButton(int button, bool held) { Set(s_Mouse[button], held); }
        internal static void SetKey(KeyCode key, bool held) { Set(Key(key), held); }
        internal static void SetTouches(Touch[] touches) { s_Touches = touches == null ? new Touch[0] : touches; }
        internal static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        internal static void BeginFrame()
        {
            foreach (ButtonState b in s_Mouse) Begin(b);
            foreach (ButtonState b in s_Keys.Values) Begin(b);
        }

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            s_Mouse = new ButtonState[] { new ButtonState(), new ButtonState(), new ButtonState() };
            s_Keys.Clear();
            s_Touches = new Touch[0];
            s_Axes.Clear();
        }
    }
}
