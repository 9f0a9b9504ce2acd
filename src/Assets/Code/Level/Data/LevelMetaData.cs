using System;

/// <summary>
/// What is known of a level beside its content: its id (-1 until a community level is uploaded),
/// whether it is a community level, its author, and the player's progress on it.
/// </summary>
[Serializable]
public class LevelMetaData
{
    public int Id = -1;
    public bool IsCommunityLevel;
    public string Author = string.Empty;
    public bool HasBeenPerfected;
    public bool HasBeenRated;
    public int StarsCollected;

    public LevelMetaData(){}
}
