using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's progress for the whole game (PersistentData.Get()): crystals, unlocked items, levels and
/// stars, kept in SavedGameData and saved to the data folder; and the level that the Main scene plays next.
/// </summary>
public class PersistentData
{
	private const string SaveFileName = "SavedGameData.dat";
	private const string CommunityLevelIdSeparator = "_";

	// what a new player has: the store's free dragons, abilities and slots (themes are sold for real money)
	private static readonly Tower.TowerType[] DefaultDragons = { Tower.TowerType.Fire, Tower.TowerType.Ice };
	private static readonly Ability.AbilityType[] DefaultAbilities = { Ability.AbilityType.Path_Blocker, Ability.AbilityType.Caltrops };
	private static readonly EpicDragonsStoreProductStock.Slots[] DefaultSlots = { EpicDragonsStoreProductStock.Slots.DragonSlot0,
		EpicDragonsStoreProductStock.Slots.DragonSlot1, EpicDragonsStoreProductStock.Slots.DragonSlot2, EpicDragonsStoreProductStock.Slots.AbilitySlot0 };

	private static PersistentData m_Instance = null;

	private TextAsset m_LevelToLoad = null;
	private string m_LevelToLoadPath = string.Empty;
	private int m_CurrentLevelId = 0;
	private bool m_bIsCommunityLevel = false;
	private bool m_bIsPlayTest = false;
	private bool m_bIsTutorial = false;

	public static PersistentData Get()
	{
		if (m_Instance == null)
		{
			m_Instance = new PersistentData();
			m_Instance.LoadPlayerData();
		}
		return m_Instance;
	}

	private SavedGameData Data { get { return SavedGameData.PlayerSavedGameData; } }

	private string SaveFilePath { get { return Utils.GetAppDataPath() + SaveFileName; } }

	#region Level to load
	public TextAsset LevelToLoad { get { return m_LevelToLoad; } }
	public string LevelToLoadPath { get { return m_LevelToLoadPath; } }
	public string LevelToLoadFilenameNoExt { get { return Path.GetFileNameWithoutExtension(m_LevelToLoadPath); } }
	public int CurrentLevelId { get { return m_CurrentLevelId; } }
	public bool IsCommunityLevel { get { return m_bIsCommunityLevel; } }
	public bool IsPlayTest { get { return m_bIsPlayTest; } }

	/// <summary>
	/// Whether the level being played is the tutorial, which the TutorialController drives.
	/// </summary>
	public bool IsTutorial
	{
		get { return m_bIsTutorial; }
		set { m_bIsTutorial = value; }
	}

	/// <summary>
	/// Plays one of the game's own levels next.
	/// </summary>
	public void SetLevelToLoad(TextAsset level, int levelId)
	{
		m_LevelToLoad = level;
		m_LevelToLoadPath = string.Empty;
		m_CurrentLevelId = levelId;
		m_bIsCommunityLevel = false;
		m_bIsPlayTest = false;
		m_bIsTutorial = false;
	}

	/// <summary>
	/// Plays a level file next: a level of the editor being play tested, or a downloaded community level
	/// (whose file name begins with its id).
	/// </summary>
	public void SetLevelToLoadPath(string path, bool isPlayTest, bool isCommunityLevel)
	{
		m_LevelToLoad = null;
		m_LevelToLoadPath = path;
		m_CurrentLevelId = isCommunityLevel ? GetCommunityLevelId(path) : -1;
		m_bIsCommunityLevel = isCommunityLevel;
		m_bIsPlayTest = isPlayTest;
		m_bIsTutorial = false;
	}

	private int GetCommunityLevelId(string path)
	{
		string fileName = Path.GetFileName(path);
		int separatorIndex = fileName.IndexOf(CommunityLevelIdSeparator);
		int levelId;
		if (separatorIndex != -1 && Int32.TryParse(fileName.Substring(0, separatorIndex), out levelId))
		{
			return levelId;
		}

		Debug.LogError("No level id in the community level's file name: " + fileName);
		return -1;
	}
	#endregion

	#region Crystals
	public ulong NumCrystals { get { return Data.NumCrystals; } }

	public ulong CrystalsEarnedFromSharing { get { return Data.CrystalsEarnedFromSharing; } }

	public void DepositCrystals(int amount)
	{
		Data.NumCrystals += (ulong)amount;
	}

	public void WithdrawCrystals(int amount)
	{
		ulong withdrawn = (ulong)amount;
		Data.NumCrystals = (withdrawn < Data.NumCrystals) ? Data.NumCrystals - withdrawn : 0;
	}

	/// <summary>
	/// Counts crystals paid to the player for the levels they shared (the crystals themselves are deposited too).
	/// </summary>
	public void AddCrystalsFromSharing(int amount)
	{
		Data.CrystalsEarnedFromSharing += (ulong)amount;
	}
	#endregion

	#region Unlocked items
	private static uint Flag(int value)
	{
		return 1u << value;
	}

	public bool IsDragonUnlocked(Tower.TowerType type)
	{
		return Utils.IsFlagOn(Data.DragonFlags, Flag((int)type));
	}

	public bool IsAbilityUnlocked(Ability.AbilityType type)
	{
		return Utils.IsFlagOn(Data.AbilityFlags, Flag((int)type));
	}

	public bool IsBoostUnlocked(Boost.BoostType type)
	{
		return Utils.IsFlagOn(Data.BoostFlags, Flag((int)type));
	}

	public bool IsThemeUnlocked(EpicDragonsStoreProductStock.Themes type)
	{
		return Utils.IsFlagOn(Data.ThemeFlags, Flag((int)type));
	}

	public bool IsThemeUnlocked(string textureSetName)
	{
		return IsThemeUnlocked(Utils.GetTheme(textureSetName));
	}

	public bool IsPropUnlocked(EpicDragonsStoreProductStock.EditorPropType type)
	{
		return Utils.IsFlagOn(Data.PropFlags, Flag((int)type));
	}

	public bool IsSlotUnlocked(EpicDragonsStoreProductStock.Slots type)
	{
		return Utils.IsFlagOn(Data.SlotFlags, Flag((int)type));
	}

	public void UnlockDragon(Tower.TowerType type)
	{
		Data.DragonFlags |= Flag((int)type);
	}

	public void UnlockAbility(Ability.AbilityType type)
	{
		Data.AbilityFlags |= Flag((int)type);
	}

	public void UnlockBoost(Boost.BoostType type)
	{
		Data.BoostFlags |= Flag((int)type);
	}

	public void UnlockTheme(EpicDragonsStoreProductStock.Themes type)
	{
		Data.ThemeFlags |= Flag((int)type);
	}

	public void UnlockProp(EpicDragonsStoreProductStock.EditorPropType type)
	{
		Data.PropFlags |= Flag((int)type);
	}

	public void UnlockSlot(EpicDragonsStoreProductStock.Slots type)
	{
		Data.SlotFlags |= Flag((int)type);
	}

	/// <summary>
	/// Locks an item again (the debug menu's toggles).
	/// </summary>
	public void LockFlag(DebugMenu.FlagType flagType, uint value)
	{
		switch (flagType)
		{
			case DebugMenu.FlagType.Dragon:
				Data.DragonFlags &= ~Flag((int)value);
				break;
			case DebugMenu.FlagType.Ability:
				Data.AbilityFlags &= ~Flag((int)value);
				break;
			case DebugMenu.FlagType.Theme:
				Data.ThemeFlags &= ~Flag((int)value);
				break;
			case DebugMenu.FlagType.Prop:
				Data.PropFlags &= ~Flag((int)value);
				break;
			case DebugMenu.FlagType.Slot:
				Data.SlotFlags &= ~Flag((int)value);
				break;
		}
	}
	#endregion

	#region Levels
	/// <summary>
	/// The highest level unlocked in all worlds (the lowest of the worlds' highest levels).
	/// </summary>
	public uint HighestUnlockedLevel { get { return GetHighestUnlockedLevel(); } }

	public uint GetHighestUnlockedLevel()
	{
		uint highest = uint.MaxValue;
		for (int i = 0; i < Data.HighestUnlockedLevels.Length; i++)
		{
			highest = Math.Min(highest, Data.HighestUnlockedLevels[i]);
		}
		return highest;
	}

	/// <summary>
	/// The highest unlocked level (counted inside the world) of the world (theme) with the name.
	/// </summary>
	public uint GetHighestUnlockedLevelByWorld(string world)
	{
		return Data.HighestUnlockedLevels[(int)Utils.GetTheme(world)];
	}

	/// <summary>
	/// Unlocks the world's levels up to that one; a level once unlocked stays unlocked.
	/// </summary>
	public void SetHighestUnlockedLevel(uint level, string world)
	{
		int theme = (int)Utils.GetTheme(world);
		Data.HighestUnlockedLevels[theme] = Math.Max(Data.HighestUnlockedLevels[theme], level);
	}

	/// <summary>
	/// The player's record of a level; a new one when the level hasn't been played yet.
	/// </summary>
	public LevelMetaData GetMetaData(int levelId, bool isCommunityLevel)
	{
		int index = FindMetaData(levelId, isCommunityLevel);
		if (index != -1)
		{
			return Data.AllLevelMetaData[index];
		}

		LevelMetaData metaData = new LevelMetaData();
		metaData.Id = levelId;
		metaData.IsCommunityLevel = isCommunityLevel;
		return metaData;
	}

	public void SetMetaData(LevelMetaData metaData)
	{
		int index = FindMetaData(metaData.Id, metaData.IsCommunityLevel);
		if (index != -1)
		{
			Data.AllLevelMetaData[index] = metaData;
		}
		else
		{
			List<LevelMetaData> allMetaData = new List<LevelMetaData>(Data.AllLevelMetaData);
			allMetaData.Add(metaData);
			Data.AllLevelMetaData = allMetaData.ToArray();
		}
	}

	private int FindMetaData(int levelId, bool isCommunityLevel)
	{
		for (int i = 0; i < Data.AllLevelMetaData.Length; i++)
		{
			if (Data.AllLevelMetaData[i].Id == levelId && Data.AllLevelMetaData[i].IsCommunityLevel == isCommunityLevel)
			{
				return i;
			}
		}
		return -1;
	}

	public int GetNumStarsCollectedForLevel(int levelId, bool isCommunityLevel)
	{
		return GetMetaData(levelId, isCommunityLevel).StarsCollected;
	}

	/// <summary>
	/// Stars collected in all the game's own levels, or in all community levels.
	/// </summary>
	public int GetNumStarsCollected(bool isCommunityLevel)
	{
		int numStars = 0;
		for (int i = 0; i < Data.AllLevelMetaData.Length; i++)
		{
			if (Data.AllLevelMetaData[i].IsCommunityLevel == isCommunityLevel)
			{
				numStars += Data.AllLevelMetaData[i].StarsCollected;
			}
		}
		return numStars;
	}
	#endregion

	#region Battle selections
	/// <summary>
	/// The dragons last taken into battle; at first the unlocked ones that fit the unlocked slots.
	/// </summary>
	public List<Tower.TowerType> GetLastSelectedDragons()
	{
		List<Tower.TowerType> dragons = new List<Tower.TowerType>();
		for (int i = 0; i < Data.LastSelectedDragons.Length; i++)
		{
			dragons.Add((Tower.TowerType)Data.LastSelectedDragons[i]);
		}

		if (dragons.Count == 0)
		{
			int numSlots = NumUnlockedSlots(EpicDragonsStoreProductStock.Slots.DragonSlot0, EpicDragonsStoreProductStock.Slots.DragonSlot4);
			for (int i = 0; i < (int)Tower.TowerType.NUM_TOWER_TYPES && dragons.Count < numSlots; i++)
			{
				if (IsDragonUnlocked((Tower.TowerType)i))
				{
					dragons.Add((Tower.TowerType)i);
				}
			}
		}
		return dragons;
	}

	/// <summary>
	/// The abilities last taken into battle; at first the unlocked ones that fit the unlocked slots.
	/// </summary>
	public List<Ability.AbilityType> GetLastSelectedAbilities()
	{
		List<Ability.AbilityType> abilities = new List<Ability.AbilityType>();
		for (int i = 0; i < Data.LastSelectedAbilities.Length; i++)
		{
			abilities.Add((Ability.AbilityType)Data.LastSelectedAbilities[i]);
		}

		if (abilities.Count == 0)
		{
			int numSlots = NumUnlockedSlots(EpicDragonsStoreProductStock.Slots.AbilitySlot0, EpicDragonsStoreProductStock.Slots.AbilitySlot2);
			for (int i = 0; i < (int)Ability.AbilityType.NUM_ABILITY_TYPES && abilities.Count < numSlots; i++)
			{
				if (IsAbilityUnlocked((Ability.AbilityType)i))
				{
					abilities.Add((Ability.AbilityType)i);
				}
			}
		}
		return abilities;
	}

	private int NumUnlockedSlots(EpicDragonsStoreProductStock.Slots firstSlot, EpicDragonsStoreProductStock.Slots lastSlot)
	{
		int numSlots = 0;
		for (int i = (int)firstSlot; i <= (int)lastSlot; i++)
		{
			if (IsSlotUnlocked((EpicDragonsStoreProductStock.Slots)i))
			{
				numSlots++;
			}
		}
		return numSlots;
	}

	public void SaveSelections(List<Tower.TowerType> dragons, List<Ability.AbilityType> abilities)
	{
		int[] dragonTypes = new int[dragons.Count];
		for (int i = 0; i < dragons.Count; i++)
		{
			dragonTypes[i] = (int)dragons[i];
		}

		int[] abilityTypes = new int[abilities.Count];
		for (int i = 0; i < abilities.Count; i++)
		{
			abilityTypes[i] = (int)abilities[i];
		}

		Data.LastSelectedDragons = dragonTypes;
		Data.LastSelectedAbilities = abilityTypes;
		SavePlayerData();
	}
	#endregion

	#region Saving
	public void SavePlayerData()
	{
		string path = SaveFilePath;
		if (!Directory.Exists(Path.GetDirectoryName(path)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
		}

		AceSerializer serializer = new AceSerializer();
		serializer.SerializeObject<SavedGameData>(path, Data);
	}

	private void LoadPlayerData()
	{
		SavedGameData savedData = null;
		string path = SaveFilePath;
		if (File.Exists(path))
		{
			AceSerializer serializer = new AceSerializer();
			savedData = serializer.DeserializeObject<SavedGameData>(path);
		}

		if (savedData == null)
		{
			Debug.Log("No saved game, starting a new one");
			SavedGameData.PlayerSavedGameData = new SavedGameData();
			UnlockDefaults();
		}
		else
		{
			SavedGameData.PlayerSavedGameData = savedData;
		}
	}

	private void UnlockDefaults()
	{
		for (int i = 0; i < DefaultDragons.Length; i++)
		{
			UnlockDragon(DefaultDragons[i]);
		}
		for (int i = 0; i < DefaultAbilities.Length; i++)
		{
			UnlockAbility(DefaultAbilities[i]);
		}
		for (int i = 0; i < DefaultSlots.Length; i++)
		{
			UnlockSlot(DefaultSlots[i]);
		}
	}
	#endregion
}
