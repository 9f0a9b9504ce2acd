// Stand-in for the Unity engine's Screen (UnityEngine): the window's size in pixels, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int s_Width = 1024;
        internal static int s_Height = 768;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
    }
}
