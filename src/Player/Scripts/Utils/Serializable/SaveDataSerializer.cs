using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

[Serializable()]
public class SaveDataSerializer : ISerializable
{
	/// <summary>
	/// Stored apart from m_LevelData, and never checked against its length.
	/// </summary>
	private int m_nNumLevels;				// how many levels the user has completed
	private LevelData[] m_LevelData;		// the level's data (best time, how many medals we've earned in that level)
	
	public int NumLevels
	{
		get { return m_nNumLevels; }
		set { m_nNumLevels = value; }
	}
	
	public LevelData[] LevelData
	{
		get { return m_LevelData; }
		set { m_LevelData = value; }
	}
	
	public SaveDataSerializer()
	{
	}
	
	/// <summary>
	/// The keys must match those in GetObjectData exactly, and renaming them makes old saves
	/// unreadable.
	/// </summary>
	public SaveDataSerializer(SerializationInfo info, StreamingContext ctxt)
	{
		m_nNumLevels = (int)info.GetValue("NumLevels", typeof(int));
		m_LevelData = (LevelData[])info.GetValue("LevelData", typeof(LevelData[]));
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("NumLevels", m_nNumLevels);
		info.AddValue("LevelData", m_LevelData);
	}
}
