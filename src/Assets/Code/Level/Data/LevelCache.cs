using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's built-in levels, level files saved by Level_IO and shipped under Resources/Levels
/// as Level_0, Level_1, ... in the order they are played.
/// </summary>
public class LevelCache : MonoBehaviour
{
    private const string LevelPathPrefix = "Levels/Level_";

    private List<TextAsset> m_Levels = new List<TextAsset>();

    public int NumLevels { get { return m_Levels.Count; } }

    void Awake()
    {
        TextAsset level = LoadLevel(0);
        while (level != null)
        {
            m_Levels.Add(level);
            level = LoadLevel(m_Levels.Count);
        }
    }

    private TextAsset LoadLevel(int id)
    {
        return Resources.Load(LevelPathPrefix + id, typeof(TextAsset)) as TextAsset;
    }

    public TextAsset GetLevel(int id)
    {
        if (id < 0 || id >= m_Levels.Count)
        {
            return null;
        }

        return m_Levels[id];
    }
}
