/*
 * Debug screen for editing player progress. Show rebuilds a grid of toggles, one for each dragon,
 * ability, theme, prop and slot. Each toggle is tagged with its FlagType and enum value and is
 * checked when that item is unlocked. Toggles report back through ToggleClicked, which locks or
 * unlocks the item in PersistentData. The crystal and level buttons change PersistentData directly
 * and refresh their labels, and ApplyChanges saves the player data and closes the menu.
 */
using UnityEngine;

public class DebugMenu : AceMenu
{
    public enum DebugFlags
    {
		WorldsUnlocked = 0
	}
	
	public enum FlagType
	{
		Dragon,
		Ability,
		Theme,
		Prop,
		Slot,
	}
	
    /// <summary>
    /// The Buttons and Text enums index the base menu's arrays, so their order must match those
    /// items.
    /// </summary>
    private enum Buttons
    {
        MinusLevel,
        PlusLevel,
        MinusCrystals,
        PlusCrystals
    }
    
    private enum Text
    {
        Crystals,
        LevelUnlocked
    }
		
    public UIGrid m_Grid = null;
    public DebugToggle m_DebugToggle = null;
    public UIDraggablePanel m_DragPanel = null;
    
    private AceMenuItemText CrystalsText { get { return m_TextItems[(int)Text.Crystals]; } }
    private AceMenuItemText LevelText { get { return m_TextItems[(int)Text.LevelUnlocked]; } }    
    
    public override void Show()
    {
        base.Show();
        
        PersistentData playerData = PersistentData.Get();
        
        LevelText.Text = playerData.HighestUnlockedLevel.ToString();
        CrystalsText.Text = playerData.NumCrystals.ToString();
		
		// Unity defers Destroy to the end of the frame, so childCount is stable and the loop
		// visits every old toggle before the new ones are added.
		for (int i = 0; i < m_Grid.transform.childCount; i++)
		{
			Destroy(m_Grid.transform.GetChild(i).gameObject);
		}	
		// Each loop runs up to its enum's NUM_ value. New enum values get a toggle as long as that
		// value stays last.
		for (int i = 0; i < (int)Tower.TowerType.NUM_TOWER_TYPES; i++)
		{
	        AddToggleFlag(((Tower.TowerType)i).ToString(), FlagType.Dragon, i, playerData.IsDragonUnlocked((Tower.TowerType)i));
		}
		for (int i = 0; i < (int)Ability.AbilityType.NUM_ABILITY_TYPES; i++)
		{
	        AddToggleFlag(((Ability.AbilityType)i).ToString(), FlagType.Ability, i, playerData.IsAbilityUnlocked((Ability.AbilityType)i));
		}
		for (int i = 0; i < (int)EpicDragonsStoreProductStock.Themes.NUM_THEMES; i++)
		{
	        AddToggleFlag(((EpicDragonsStoreProductStock.Themes)i).ToString(), FlagType.Theme, i, playerData.IsThemeUnlocked((EpicDragonsStoreProductStock.Themes)i));
		}
		for (int i = 0; i < (int)EpicDragonsStoreProductStock.EditorPropType.NUM_PROP_TYPES; i++)
		{
	        AddToggleFlag(((EpicDragonsStoreProductStock.EditorPropType)i).ToString(), FlagType.Prop, i, playerData.IsPropUnlocked((EpicDragonsStoreProductStock.EditorPropType)i));
		}
		for (int i = 0; i < (int)EpicDragonsStoreProductStock.Slots.NUM_SLOTS; i++)
		{
	        AddToggleFlag(((EpicDragonsStoreProductStock.Slots)i).ToString(), FlagType.Slot, i, playerData.IsSlotUnlocked((EpicDragonsStoreProductStock.Slots)i));
		}
    }
    
    private void AddToggleFlag(string name, FlagType flag, int val, bool isChecked)
    {
        GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_DebugToggle.gameObject);
        // bring to front
        go.transform.localPosition -= Vector3.forward;
        go.SetActive(true);
        // Example: value 3 of FlagType.Theme with name N is named "03_Theme_N".
        go.name = "0" + val + "_" + flag.ToString() + "_" + name;

        DebugToggle toggle = go.GetComponent<DebugToggle>();
        toggle.m_Toggle.Text = name;
        toggle.m_FlagType = flag;
        toggle.m_Val = val;
        toggle.m_Toggle.IsChecked = isChecked;
        
        // The grid is laid out again and the panel reset after every single add.
        m_Grid.repositionNow = true;
        m_Grid.Reposition();
        m_DragPanel.ResetPosition();
    }
    
    private void MinusCrystals()
    {
        PersistentData playerData = PersistentData.Get();
        
        // Minus removes 1 crystal, while plus adds 100.
        playerData.WithdrawCrystals(1);
        CrystalsText.Text = playerData.NumCrystals.ToString();
    }
    
    private void PlusCrystals()
    {
        PersistentData playerData = PersistentData.Get();
        
        playerData.DepositCrystals(100);
        
        CrystalsText.Text = playerData.NumCrystals.ToString(); 
    }
    
    private void MinusLevel()
    {
    }
    
    private void PlusLevel()
    {
        PersistentData playerData = PersistentData.Get();
        
		// Calls SetHighestUnlockedLevel once per theme name, each time with the value read back
		// from GetHighestUnlockedLevel plus one.
		for (int i = 0; i < (int)EpicDragonsStoreProductStock.Themes.NUM_THEMES; i++)
		{
        	playerData.SetHighestUnlockedLevel(PersistentData.Get().GetHighestUnlockedLevel() + 1u, ((EpicDragonsStoreProductStock.Themes)i).ToString());
		}

        LevelText.Text = playerData.HighestUnlockedLevel.ToString();
    }
    
    private void ApplyChanges()
    {
        PersistentData.Get().SavePlayerData();
        CloseMenu();
    }
	
    public void ToggleClicked(DebugToggle toggle, bool on)
    {
        PersistentData persistentData = PersistentData.Get();
		
		// Unchecking locks any flag type through one LockFlag call. Checking dispatches to the
		// unlock method for that type.
		if (!on)
		{
			persistentData.LockFlag(toggle.m_FlagType, (uint)toggle.m_Val);
		}	
		else
		{
			switch (toggle.m_FlagType)
			{
				case FlagType.Dragon:
					PersistentData.Get().UnlockDragon((Tower.TowerType)toggle.m_Val);
					break;				
				case FlagType.Ability:
					PersistentData.Get().UnlockAbility((Ability.AbilityType)toggle.m_Val);
					break;
				case FlagType.Prop:
					PersistentData.Get().UnlockProp((EpicDragonsStoreProductStock.EditorPropType)toggle.m_Val);
					break;
				case FlagType.Theme:
					PersistentData.Get().UnlockTheme((EpicDragonsStoreProductStock.Themes)toggle.m_Val);
					break;
				case FlagType.Slot:
					PersistentData.Get().UnlockSlot((EpicDragonsStoreProductStock.Slots)toggle.m_Val);
					break;
			}
        }
    }
    
    private void ResetTutorials()
    {
        PlayerPrefs.SetInt("Tutorials", 0);
    }
    
    private void UnlockWorlds(bool unlock)
    {
    }
}
