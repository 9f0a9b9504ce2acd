using System;

/// <summary>
/// The player's saved progress: crystals, what is unlocked, the highest level of each world,
/// the last dragons and abilities taken into battle and the record (meta data) of each level played.
/// PersistentData loads it into PlayerSavedGameData and saves it with the AceSerializer.
/// </summary>
[Serializable()]
public class SavedGameData
{
	public static SavedGameData PlayerSavedGameData = new SavedGameData();

	private ulong m_NumCrystals = 0;
	private ulong m_CrystalsEarnedFromSharing = 0;

	// unlocked items, one bit for each value of their enum
	private uint m_DragonFlags = 0;
	private uint m_AbilityFlags = 0;
	private uint m_BoostFlags = 0;
	private uint m_ThemeFlags = 0;
	private uint m_PropFlags = 0;
	private uint m_SlotFlags = 0;

	// highest unlocked level of each world, in the order of EpicDragonsStoreProductStock.Themes
	private uint[] m_HighestUnlockedLevels = new uint[(int)EpicDragonsStoreProductStock.Themes.NUM_THEMES];

	private int[] m_LastSelectedDragons = new int[0];
	private int[] m_LastSelectedAbilities = new int[0];

	private LevelMetaData[] m_LevelMetaData = new LevelMetaData[0];

	public ulong NumCrystals
	{
		get { return m_NumCrystals; }
		set { m_NumCrystals = value; }
	}

	public ulong CrystalsEarnedFromSharing
	{
		get { return m_CrystalsEarnedFromSharing; }
		set { m_CrystalsEarnedFromSharing = value; }
	}

	public uint DragonFlags
	{
		get { return m_DragonFlags; }
		set { m_DragonFlags = value; }
	}

	public uint AbilityFlags
	{
		get { return m_AbilityFlags; }
		set { m_AbilityFlags = value; }
	}

	public uint BoostFlags
	{
		get { return m_BoostFlags; }
		set { m_BoostFlags = value; }
	}

	public uint ThemeFlags
	{
		get { return m_ThemeFlags; }
		set { m_ThemeFlags = value; }
	}

	public uint PropFlags
	{
		get { return m_PropFlags; }
		set { m_PropFlags = value; }
	}

	public uint SlotFlags
	{
		get { return m_SlotFlags; }
		set { m_SlotFlags = value; }
	}

	public uint[] HighestUnlockedLevels
	{
		get { return m_HighestUnlockedLevels; }
		set { m_HighestUnlockedLevels = value; }
	}

	public int[] LastSelectedDragons
	{
		get { return m_LastSelectedDragons; }
		set { m_LastSelectedDragons = value; }
	}

	public int[] LastSelectedAbilities
	{
		get { return m_LastSelectedAbilities; }
		set { m_LastSelectedAbilities = value; }
	}

	public LevelMetaData[] AllLevelMetaData
	{
		get { return m_LevelMetaData; }
		set { m_LevelMetaData = value; }
	}
}
