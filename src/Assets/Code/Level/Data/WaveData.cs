using System;
using System.Collections.Generic;

/// <summary>
/// One wave of a level, as the level settings menu edits it: the creeps in spawn order (each with its
/// type, health and speed modifiers, spawn delay and spawn portal id), the delay before the wave starts
/// and the story texts shown during it.
/// </summary>
[Serializable]
public class WaveData
{
    public List<CreepData> m_CreepData = new List<CreepData>();
    public float m_InitialWaveDelay;
    public List<StoryData> m_Stories = new List<StoryData>();

    public WaveData(){}

    public StoryData GetStory(StoryData.ShowTime showTime)
    {
        return m_Stories.Find(delegate(StoryData story) { return story.m_ShowTime == showTime; });
    }
}
