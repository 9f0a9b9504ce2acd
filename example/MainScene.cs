// The host's part: the MainScene scene as its scene file would hold it, made from the project's classes.
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        SceneKit.Activate();
    }
}
