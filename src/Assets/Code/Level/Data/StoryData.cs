using System;

/// <summary>
/// A story text of a wave, shown at its time: when the wave starts or ends, or when the creep at
/// m_CreepIndex of the wave spawns or dies; m_Delay seconds after that moment.
/// </summary>
[Serializable]
public class StoryData
{
    public enum ShowTime
    {
        Wave_Start,
        Wave_End,
        Creep_Spawn,
        Creep_Death
    }

    public ShowTime m_ShowTime;
    public string m_Text = string.Empty;
    public float m_Delay;
    public int m_CreepIndex;

    public StoryData(){}

    public StoryData(ShowTime showTime, string text)
    {
        m_ShowTime = showTime;
        m_Text = text;
    }
}
