// Stand-in for the Unity engine's Input (UnityEngine): mouse, keys, axes and touches as the host feeds
// them (Host.SetMousePosition, SetMouseButton, SetKey, SetAxis, SetTouches). A press or release shows
// in GetMouseButtonDown/Up and GetKeyDown/Up during the one frame after it happened.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId;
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
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return s_Mouse[button].m_Held; }
        public static bool GetMouseButtonDown(int button) { return s_Mouse[button].m_Down; }
        public static bool GetMouseButtonUp(int button) { return s_Mouse[button].m_Up; }

        public static bool GetKey(KeyCode key) { return Key(key).m_Held; }
        public static bool GetKeyDown(KeyCode key) { return Key(key).m_Down; }
        public static bool GetKeyUp(KeyCode key) { return Key(key).m_Up; }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0.0f;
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
        internal static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        internal static void SetTouches(Touch[] touches) { s_Touches = touches == null ? new Touch[0] : touches; }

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
            s_Axes.Clear();
            s_Touches = new Touch[0];
        }
    }
}
