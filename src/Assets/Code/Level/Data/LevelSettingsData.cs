using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The settings of a level, saved with its grid objects: name, theme, starting gold, weather, waves and meta data.
/// </summary>
[Serializable]
public class LevelSettingsData
{
    public const int DefaultStartingGold = 25;

    public string LevelName = string.Empty;
    public string TextureSetName = string.Empty;
    public int StartingGold = DefaultStartingGold;
    public WeatherController.WeatherType Weather;
    public int WeatherChance;
    public List<WaveData> WaveSettings = new List<WaveData>();
    public LevelMetaData MetaData = new LevelMetaData();

    public LevelSettingsData(){}

    [XmlIgnore]
    public int LevelId { get { return (MetaData != null) ? MetaData.Id : -1; } }

    [XmlIgnore]
    public bool HasBeenPerfected
    {
        get { return MetaData != null && MetaData.HasBeenPerfected; }
        set
        {
            if (MetaData == null)
            {
                MetaData = new LevelMetaData();
            }
            MetaData.HasBeenPerfected = value;
        }
    }
}
