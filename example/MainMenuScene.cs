// The host's part: the MainMenuScene scene as its scene file would hold it, made from the project's classes.
using UnityEngine;

public static class MainMenuScene
{
    public static void Build()
    {
        SceneKit.Activate();
    }
}
