// The host's part: the LevelEditorScene scene as its scene file would hold it, made from the project's classes.
using UnityEngine;

public static class LevelEditorScene
{
    public static void Build()
    {
        SceneKit.Activate();
    }
}
