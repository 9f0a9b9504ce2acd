// Stand-in for the Unity engine's immediate-mode GUI and Gizmos (UnityEngine): GUI keeps its colour
// and depth; nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
