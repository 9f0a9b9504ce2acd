// Stand-in for the Unity engine's Screen (UnityEngine): the window's size in pixels (1024 x 768).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }
}
