/*
 * A level editor settings menu that shows the level's wave, creep, weather and story settings and
 * sends each edit to m_World by SendMessage instead of changing level data itself. The receiver of
 * those messages answers by calling the public Set, Show and Select methods here, which update
 * labels, portraits and combo boxes. The creeps in a wave appear as list items in a grid, and
 * their ListItem Ids run from zero with no gaps. Selection, deletion and the line position buttons
 * rely on that. The wave combo box always ends with an "All Waves" entry. Choosing it switches to
 * the all-waves tab, and choosing any other entry switches to the creeps tab and reports the wave
 * index. Only the tab panel tracked by m_PrevTabSelection is active at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelSettingsMenu : AceMenu
{
	public LevelEditorMenu m_LevelEditorMenu;

	// Buttons
	private enum Buttons
	{
		/// <summary>
		/// The order of these members must match the m_Buttons array set in the inspector, because
		/// the button properties below cast them to array indices.
		/// </summary>
		AddCreep,
		CopyCreep,
		DeleteCreep,

		AddWave,
		DeleteWave,
		
		LinePosMinus,
		LinePosPlus,
		
		SelectCreep,
		HealthMinus,
		HealthPlus,
		SpeedMinus,
		SpeedPlus,
		SpawnDelayMinus,
		SpawnDelayPlus,
	}
	
	// ComboBoxes
	private enum ComboBoxes
	{
		/// <summary>
		/// The order must match m_ComboBoxes in the inspector. Each property below casts one of
		/// these values to an index into that array.
		/// </summary>
		Wave_Selection,
		Tab_Selection,
		File_Menu,
		Creep_Type_Selection,
		Weather_Type_Selection,
		Story_ShowTime_Selection,
		Creep_Spawn_Location_Selection
	}
	
	private enum FileOptions
	{
		Play_Test,
		Exit
	}
	
	// Input Boxes
	private enum InputBoxes
	{
		/// <summary>
		/// The order must match m_TextInput, which StoryTextInput and LevelNameInput index by these
		/// values.
		/// </summary>
		Story,
		Level_Name
	}
	
	// Text
	private enum Text
	{
		/// <summary>
		/// The order must match m_TextItems, because every label property below indexes that array
		/// with one of these values.
		/// </summary>
		StoreCoinsValue,
		GoldValue,
		Health,
		SpawnDelay,
		Speed,
		WeatherChance,
		StartingGold,
		InitialWaveDelay,
		StoryDelay,
		StoryCreepIndex,
		Base_Health,
		Base_Speed,
		CreepSelection_BaseHealth,
		CreepSelection_BaseSpeed,
		CreepSelection_Name,
		CreepSelection_Description,
		Portrait_Health,
		Portrait_Speed,
		Portrait_SpawnDelay,
	}
	
	// Number Formatting
	private const string FloatPrecision = "f1";
	/// <summary>
	/// The step for one plus or minus press. Spawn and story delays move by 0.1, speed moves by
	/// half of that (0.05), and integer settings move by 1.
	/// </summary>
	private const float FloatMod = 0.1f;
	private const int IntMod = 1;

	// Combo Boxes
	public AceMenuItemComboBox[] m_ComboBoxes;
	private AceMenuItemComboBox WaveSelection { get { return m_ComboBoxes[(int)ComboBoxes.Wave_Selection]; } }
	private AceMenuItemComboBox TabSelection { get { return m_ComboBoxes[(int)ComboBoxes.Tab_Selection]; } }
	private AceMenuItemComboBox FileMenu { get { return m_ComboBoxes[(int)ComboBoxes.File_Menu]; } }
	private AceMenuItemComboBox WeatherTypeSelection { get { return m_ComboBoxes[(int)ComboBoxes.Weather_Type_Selection]; } }
	private AceMenuItemComboBox StoryShowTimeSelection { get { return m_ComboBoxes[(int)ComboBoxes.Story_ShowTime_Selection]; } }
	private AceMenuItemComboBox CreepSpawnLocationSelection { get { return m_ComboBoxes[(int)ComboBoxes.Creep_Spawn_Location_Selection]; } }
	
	// Buttons
	public MenuItemButton AddCreepButton { get { return m_Buttons[(int)Buttons.AddCreep]; } }
	public MenuItemButton CopyCreepButton { get { return m_Buttons[(int)Buttons.CopyCreep]; } }
	MenuItemButton DeleteCreepButton { get { return m_Buttons[(int)Buttons.DeleteCreep]; } }
	MenuItemButton AddWaveButton { get { return m_Buttons[(int)Buttons.AddWave]; } }
	MenuItemButton DeleteWaveButton { get { return m_Buttons[(int)Buttons.DeleteWave]; } }
	MenuItemButton LinePosMinusButton { get { return m_Buttons[(int)Buttons.LinePosMinus]; } }
	MenuItemButton LinePosPlusButton { get { return m_Buttons[(int)Buttons.LinePosPlus]; } }
	MenuItemButton SelectCreepButton { get { return m_Buttons[(int)Buttons.SelectCreep]; } }
	public MenuItemButton HealthMinusButton { get { return m_Buttons[(int)Buttons.HealthMinus]; } }
	public MenuItemButton HealthPlusButton { get { return m_Buttons[(int)Buttons.HealthPlus]; } }
	public MenuItemButton SpeedMinusButton { get { return m_Buttons[(int)Buttons.SpeedMinus]; } }
	public MenuItemButton SpeedPlusButton { get { return m_Buttons[(int)Buttons.SpeedPlus]; } }
	public MenuItemButton SpawnDelayMinusButton { get { return m_Buttons[(int)Buttons.SpawnDelayMinus]; } }
	public MenuItemButton SpawnDelayPlusButton { get { return m_Buttons[(int)Buttons.SpawnDelayPlus]; } }

	// Panels
	public UIPanel[] m_Panels;
	public AceInputBox[] m_TextInput;
	public UIDragPanelContents m_CreepPortraitTemplate;
	public UIDragPanelContents m_WeatherTypeTemplate;
	public UIDragPanelContents m_WaveTemplate;
	public UIDragPanelContents m_WaveCreepTemplate;
	public UIDraggablePanel m_CreepPortraitDragPanel;
	public UIGrid m_CreepPortraitGrid;			// Grid of Creeps for a specific wave
	public UIGrid m_AllWavesGrid;				// Grid of wave statistics
	private UIPanel CreepStatsPanel { get { return m_CreepStatsPanel; } }
	public UIPanel m_CreepStatsPanel;
	public UIPanel m_CreepSelectionPanel;

	// Texts
	private AceMenuItemText StoreCoinsLabel { get { return m_TextItems[(int)Text.StoreCoinsValue]; } }
	private AceMenuItemText GoldLabel { get { return m_TextItems[(int)Text.GoldValue]; } }
	private AceMenuItemText HealthLabel { get { return m_TextItems[(int)Text.Health]; } }
	private AceMenuItemText SpawnDelayLabel { get { return m_TextItems[(int)Text.SpawnDelay]; } }
	private AceMenuItemText SpeedLabel { get { return m_TextItems[(int)Text.Speed]; } }
	private AceMenuItemText WeatherChanceLabel { get { return m_TextItems[(int)Text.WeatherChance]; } }
	private AceMenuItemText StartingGoldLabel { get { return m_TextItems[(int)Text.StartingGold]; } }
	private AceMenuItemText InitialWaveDelayLabel { get { return m_TextItems[(int)Text.InitialWaveDelay]; } }
	private AceMenuItemText StoryDelayLabel { get { return m_TextItems[(int)Text.StoryDelay]; } }
	private AceMenuItemText StoryCreepIndexLabel { get { return m_TextItems[(int)Text.StoryCreepIndex]; } }
	private AceMenuItemText BaseHealthLabel { get { return m_TextItems[(int)Text.Base_Health]; } }
	private AceMenuItemText BaseSpeedLabel { get { return m_TextItems[(int)Text.Base_Speed]; } }
	public GameEntityFactory m_EnityFactory;
	private AceMenuItemText CreepSelectionBaseHealthLabel { get { return m_TextItems[(int)Text.CreepSelection_BaseHealth]; } }
	private AceMenuItemText CreepSelectionBaseSpeedLabel { get { return m_TextItems[(int)Text.CreepSelection_BaseSpeed]; } }
	private AceMenuItemText CreepSelectionNameLabel { get { return m_TextItems[(int)Text.CreepSelection_Name]; } }
	private AceMenuItemText CreepSelectionDescriptionLabel { get { return m_TextItems[(int)Text.CreepSelection_Description]; } }
	private AceMenuItemText PortraitHealthLabel { get { return m_TextItems[(int)Text.Portrait_Health]; } }
	private AceMenuItemText PortraitSpeedLabel { get { return m_TextItems[(int)Text.Portrait_Speed]; } }
	private AceMenuItemText PortraitSpawnDelayLabel { get { return m_TextItems[(int)Text.Portrait_SpawnDelay]; } }

	private enum Panels
	{
		/// <summary>
		/// The order must match both the m_Panels array and the items of the tab combo box.
		/// CurrentPanel and OnTabSelectionChanged cast the selected tab index straight to this enum
		/// and use it as an index into m_Panels.
		/// </summary>
		Creeps,
		Settings,
		Storyline,
		AllWaves,
	}

	private Panels CurrentPanel { get { return (Panels)TabSelection.GetSelectedIndex(); } }
	// Input Boxes
	private AceInputBox StoryTextInput { get { return m_TextInput[(int)InputBoxes.Story]; } }
	private AceInputBox LevelNameInput { get { return m_TextInput[(int)InputBoxes.Level_Name]; } }
	
	// Storyline controls
	public GameObject m_StoryOptions;
	public GameObject m_StoryCreepIndexOption;

	// Creep selection controls
	public CreepTypeSelection m_CreepTypeSelection;
	private CreepTypeSelection m_PrevCreepTypeSelection;
	
	// Spawn Location
	public ToggleButton[] m_CreepSpawnLocationToggles;
	/// <summary>
	/// Sprite names indexed by spawn location id. SetCreepPortalIndicator looks up portalId here,
	/// so ids must stay within 0 to 2, matching the three OnSetCreepSpawnLocation handlers.
	/// </summary>
	private string[] m_PortalIndicatorNames = new string[] { "icon_portal_indicator_purple", "icon_portal_indicator_orange", "icon_portal_indicator_green" };

	// Local list of WaveStatsUI objects to interface with UI for statistics
	private List<WaveStatsUI> m_WaveStatUIs = new List<WaveStatsUI>();

	/// <summary>
	/// The index of the tab panel that is currently active. It starts at 0 (Creeps), so the Creeps
	/// panel is expected to be the active one at start.
	/// </summary>
	private int m_PrevTabSelection;
	private const string PortraitName = "Portrait_";

	/// <summary>
	/// The text of the final wave combo entry. Wave names are always inserted before it, and the
	/// last index is treated as this entry.
	/// </summary>
	private const string AllWaves = "All Waves";

    private StoryData.ShowTime SelectedStoryShowTime { get { return (StoryData.ShowTime)StoryShowTimeSelection.GetSelectedIndex(); } }

    public LevelSettingsMenu()
        : base()
    {

    }

	// Use this for initialization
	private void Start () 
	{
		// The tab combo is hidden from the user, so tabs change only when code calls
		// TabSelection.SetSelection, as OnWaveSelectionChanged does.
		TabSelection.Hide();
	}
	
	public void Reset()
	{
		WaveSelection.RemoveAllItems();
		// Reset leaves the single "All Waves" entry, and later waves are inserted before it.
		WaveSelection.AddItem(AllWaves);
	}
	
	// Use to create a "ListItem" (i.e. list item in a drag-able panel)
	private UIDragPanelContents CreateListItem(UIDragPanelContents template, UIGrid grid)
	{
		UIDragPanelContents listItem = (UIDragPanelContents)Instantiate(template);
		listItem.gameObject.SetActive(true);	// Ensure item is enabled and visualized
		// The Id is read from childCount before the item is parented to the grid on the next
		// lines. With 3 children already present, the new item gets Id 3, the next free position.
		// Parenting first would make the count include the item itself.
		listItem.GetComponentInChildren<ListItem>().Id = grid.transform.childCount;	// Set list item id
		
		// Aesthetics:
		listItem.transform.parent = grid.transform;
		listItem.transform.localScale = Vector3.one;
		listItem.transform.localPosition = Vector3.zero;
		
		// Move draggable scroll panel contents into view
		grid.repositionNow = true;
		// The grid is repositioned at once so that the new item takes its layout slot in this
		// frame.
		grid.Reposition();
		
		return listItem;
	}

	public void CreateCreepPortrait()
	{
		// Adds a portrait for the creep type picked in the creep selection panel to the current
		// wave's grid.
		CreateCreepPortrait(m_CreepTypeSelection.m_CreepType, m_CreepPortraitTemplate, m_CreepPortraitGrid);
	}
	
	private CreepPortrait CreateCreepPortrait(Creep.CreepType creepType, UIDragPanelContents creepItemTemplate, UIGrid grid)
	{
		UIDragPanelContents newCreep = CreateListItem(creepItemTemplate, grid);
		CreepPortrait creepPortrait = newCreep.GetComponent<CreepPortrait>();
		
		// The sprite name is "Portrait_" followed by the CreepType member name, so a sprite with
		// that exact name has to exist for each creep type.
		creepPortrait.SetPortraitImage(string.Format("{0}{1}", PortraitName, creepType.ToString()));
		
		if (creepPortrait.m_FindDraggablePanel == true)
		{
			creepPortrait.FindDraggablePanel();
		}
		
		if (newCreep.draggablePanel != null)
		{
			newCreep.draggablePanel.ResetPosition();
		}
		
		return creepPortrait;
	}
	
	// This method is used to get a Unity3d Object which has an index, regardless of transform hierarchy ownership
	private GameObject GetSelectedItem(int index)
	{
		// Children are matched by ListItem Id, not by child position. Destroy is deferred to the
		// end of the frame, so a removed portrait can still be a child, and child order need not
		// match Id order.
		for (int i = 0; i < m_CreepPortraitGrid.transform.childCount; ++i)
		{
			Transform child = m_CreepPortraitGrid.transform.GetChild(i);
			if (child.GetComponentInChildren<ListItem>().Id == index)
			{
				return child.gameObject;
			}
		}
		
		// Should never make it here, all Creeps in a wave (which map to list entries) should have an index
		Debug.LogError(string.Format("No ListItem with id {0}", index));
		// Returns null when no child has the Id, and GetSelectedCreep passes that null on.
		return null;
	}
	
	private CreepPortrait GetSelectedCreep(int index)
	{
		GameObject obj = GetSelectedItem(index);
		
		if (obj != null)
		{
			return obj.GetComponent<CreepPortrait>();
		}
		
		return null;
	}
	
	// This function removes a list item with given index
	private void RemoveListItemAt(UIGrid grid, int index)
	{
		// Destroys the item with the given Id and lowers every higher Id by one, so the Ids stay
		// gapless. For example, Ids 0,1,2,3 after removing 1 become 0,1,2, where the old 2 and 3
		// are now 1 and 2.
		for (int i = 0; i < grid.transform.childCount; ++i)
		{
			Transform child = grid.transform.GetChild(i);
			
			ListItem listItem = child.GetComponentInChildren<ListItem>();
			
			if (listItem.Id == index)	// If the Id we're trying to remvoe is found
			{
				Destroy(child.gameObject);
			}
			else if (listItem.Id > index)	// Any Ids after the index we're remvoing need to be decremented
			{
				listItem.Id--;
			}
		}
		
		// Update the menu
		m_CreepPortraitDragPanel.ResetPosition();
		ShowCreepStats(false);
		// Repositioning waits for the end of the frame because the destroyed child stays in the
		// grid until then.
		StartCoroutine(Reposition(grid));
	}
	
	private void RemoveAllListItems(UIGrid grid)
	{
		for (int i = 0; i < grid.transform.childCount; ++i)
		{
			Transform child = grid.transform.GetChild(i);
			
			// Only children that carry ListItem on their own root object are removed. Other
			// children stay in the grid.
			if (child.GetComponent<ListItem>() != null)
			{
				// Unparenting takes the child out of childCount at once, unlike Destroy alone.
				// This is why the loop steps i back and why new portraits created in the same
				// frame get Ids from 0.
				child.parent = null;					// Moving the child from the grid immediately breaks them away so they wont be found
				Destroy(child.gameObject);			// Then they are destroyed	
				i--;				// adjust index so that it remains the same because all native items are shifted one
			}
		}
	}

	private void RemoveAllCreeps(UIGrid grid)
	{
		RemoveAllListItems(grid);
		
		// Clean up our display
		ShowCreepStats(false);	// Hide creep stats panel
		// StartCoroutine cannot run on an inactive object, so the deferred reposition is skipped
		// while the menu is hidden.
		if (gameObject.activeSelf)
		{
			StartCoroutine(Reposition(grid));
		}
	}
	
	public void SetLevelName(string name)
	{
		LevelNameInput.Text = name;
	}
	
	public void AllowCreepCreation(bool allow)
	{
		// Hides the add and copy buttons together when creating creeps is not allowed.
		AddCreepButton.Hide(!allow);
		CopyCreepButton.Hide(!allow);
	}
	
	public void UnselectCreep(int index)
	{
		// Checks the portrait out and hides both of its line position arrows. An unknown index
		// does nothing beyond the error logged by GetSelectedItem.
		CreepPortrait creepPortrait = GetSelectedCreep(index); 
		
		if (creepPortrait != null)
		{
            creepPortrait.m_Portrait.IsChecked = false;
            creepPortrait.m_MinusLinePosButton.Hide();
            creepPortrait.m_PlusLinePosButton.Hide();
        }
	}
	public void SelectCreep(int index)
	{
		// Selection only applies on the Creeps tab. The portrait with this index is expected to
		// exist here.
		if (CurrentPanel == Panels.Creeps)
		{
			CreepPortrait creepPortrait = GetSelectedCreep(index); 

			creepPortrait.m_Portrait.IsChecked = true;
			// Arrows are hidden at the ends of the line. With 4 portraits, index 0 hides minus and
			// index 3 (childCount-1) hides plus.
			creepPortrait.m_MinusLinePosButton.Hide((index == 0));								// Creeps at zero cant go up, because they are the first
			creepPortrait.m_PlusLinePosButton.Hide((index >= (m_CreepPortraitGrid.transform.childCount-1)));	// Creeps at last cant go down, because they are the last

			ShowCreepStats(true);
		}
	}
	
	public void SelectWave(List<CreepData> creeps, float initialWaveDelay)
	{
		// The switch below only rebuilds the grid on the Creeps tab. Storyline, Settings and
		// AllWaves leave the grid as it is.
		SetInitialWaveDelay(initialWaveDelay);

	    switch (CurrentPanel)
        {
            case Panels.Creeps:
                // Clears the grid before rebuilding it, so the new portraits get Ids 0 to
                // creeps.Count-1 in list order.
                RemoveAllCreeps(m_CreepPortraitGrid);

                for (int i = 0; i < creeps.Count; ++i)
                {
                    CreepPortrait creep = CreateCreepPortrait(creeps[i].m_Type, m_CreepPortraitTemplate, m_CreepPortraitGrid);
                    // Sends CreepSelected for each new portrait in turn, so the world receives the
                    // last creep's Id last.
                    OnCreepSelected_Internal(creep.ListItemId);
                }
                break;
            case Panels.Storyline:
                break;
            case Panels.Settings:
                break;
        }
	}
	
	/// <summary>
	/// Clears both the list items in the all-waves grid and the matching m_WaveStatUIs entries, so
	/// wave indices restart at 0 for the next ShowWaveStats calls.
	/// </summary>
	public void ClearWavesStatsUI()
	{
		RemoveAllListItems(m_AllWavesGrid);
		m_WaveStatUIs.Clear();
	}
	
	/// <summary>
	/// Adds one row to the all-waves grid per call. The order of calls sets the wave index used by
	/// the SetTotalWave methods, and each row gets a portrait for every creep in its own grid.
	/// </summary>
	public void ShowWaveStats(List<CreepData> creeps, float waveHealth, float waveSpeed, 
	                          int waveGold, int waveCrystals)
	{
		// Add a new list item
		UIDragPanelContents newItem = CreateListItem(m_WaveTemplate, m_AllWavesGrid);
		WaveStatsUI newWave = newItem.GetComponent<WaveStatsUI>();
		
		// Display stats
		if (newWave != null)
		{			
			// Add to our list
			m_WaveStatUIs.Add(newWave);	// Add to our list for level orchestration
			
			// Update our stats on what we're showing
			newWave.SetWaveHealth(waveHealth);
			newWave.SetWaveSpeed(waveSpeed);
			newWave.SetWaveGold(waveGold);
			newWave.SetWaveCrystal(waveCrystals);
			// The wave number is the list count after adding, so the first row is numbered 1 while
			// its index in m_WaveStatUIs is 0.
			newWave.SetWaveNumber(m_WaveStatUIs.Count);

			newWave.GetComponent<UIDragPanelContents>().draggablePanel.ResetPosition();
		}

		// Show the creeps
		for (int i = 0; i < creeps.Count; ++i)
		{
			// These portraits use the wave creep template and go into the row's own grid, not into
			// m_CreepPortraitGrid.
			CreateCreepPortrait(creeps[i].m_Type, m_WaveCreepTemplate, newWave.m_CreepPortraitGrid);
		}		

	}
	
	/// <summary>
	/// Waits until the end of the frame, after deferred Destroy calls have removed their objects,
	/// and then lays the grid out again.
	/// </summary>
	IEnumerator Reposition(UIGrid grid)
	{
		yield return new WaitForEndOfFrame();
		grid.repositionNow = true;
		grid.Reposition();
	}
	
	/// <summary>
	/// The copy and delete buttons are shown and hidden together with the stats panel, because both
	/// act on the selected creep.
	/// </summary>
	public void ShowCreepStats(bool show)
	{
		if (show)
		{
			CopyCreepButton.Show();
			DeleteCreepButton.Show();
			CreepStatsPanel.gameObject.SetActive(true);
		}
		else
		{
			CopyCreepButton.Hide();
			DeleteCreepButton.Hide();
			CreepStatsPanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Appends a portrait of the given type at the end of the grid. Its Id equals the previous
	/// child count.
	/// </summary>
	public void CopyCreep(Creep.CreepType type)
	{
		CreateCreepPortrait(type, m_CreepPortraitTemplate, m_CreepPortraitGrid);
	}
	
	public void DeleteCreep(int index)
	{
		// RemoveListItemAt already hides the stats. The call after it keeps the hidden state
		// explicit.
		RemoveListItemAt(m_CreepPortraitGrid, index);
		ShowCreepStats(false);
	}
	
	public void SetStartingGold(int val)
	{
		StartingGoldLabel.Text = val.ToString();
	}

	public void SetCreepHealth(float val)
	{
		// Health shows no decimals, so 12.4 displays as "12".
		HealthLabel.Text = val.ToString("f0");
	}

	/// <summary>
	/// The portrait shows the sum, while the two labels show the parts. Base 100 and adjusted 20
	/// give a portrait value of 120 and labels reading "100 + " and "20".
	/// </summary>
	public void SetBaseAndAdjustedCreepHealth(int selectedCreepIndex, float baseVal, float adjustedVal)
	{
		CreepPortrait creepPortrait = GetSelectedCreep(selectedCreepIndex);
		
		if (creepPortrait != null)
		{
			creepPortrait.SetHealthText(baseVal + adjustedVal);
		}

		SetBaseCreepHealth(baseVal);
		SetCreepHealth(adjustedVal);
	}
    
	public void SetCreepPortalIndicator(int selectedCreepIndex, int portalId)
	{
		CreepPortrait creepPortrait = GetSelectedCreep(selectedCreepIndex);
		
		if (creepPortrait != null)
        {
			// portalId indexes m_PortalIndicatorNames, so it must be 0, 1 or 2.
			creepPortrait.SetPortalIndicator(m_PortalIndicatorNames[portalId]);
		}
	}
	
	public void SetBaseAndAdjustedCreepSpeed(int selectedCreepIndex, float baseVal, float adjustedVal)
	{
		CreepPortrait creepPortrait = GetSelectedCreep(selectedCreepIndex);
		
		if (creepPortrait != null)
		{
			creepPortrait.SetSpeedText(baseVal + adjustedVal);
		}
		
		SetBaseCreepSpeed(baseVal);
		SetCreepSpeed(adjustedVal);
	}
	
	public void SetBaseCreepHealth(float val)
	{
		// The trailing " + " makes this label read as the first half of the base plus adjusted
		// pair next to HealthLabel.
		BaseHealthLabel.Text = val.ToString("f0") + " + ";
	}
	
	/// <summary>
	/// The spawn delay goes to three places: the portrait, the stats label and the portrait detail
	/// label, all with one decimal.
	/// </summary>
	public void SetCreepSpawnDelay(int selectedCreepIndex, float val)
	{
		CreepPortrait creepPortrait = GetSelectedCreep(selectedCreepIndex);
		
		if (creepPortrait != null)
		{
			creepPortrait.SetSpawnDelayText(val);
		}
		
		SpawnDelayLabel.Text = val.ToString(FloatPrecision);
		PortraitSpawnDelayLabel.Text = val.ToString(FloatPrecision);
	}

	public void SetCreepSpeed(float val)
	{
		// Speed shows two decimals because the speed buttons step by 0.05.
		SpeedLabel.Text = val.ToString("f2");
	}

	public void SetBaseCreepSpeed(float val)
	{
		BaseSpeedLabel.Text = val.ToString(FloatPrecision) + " + ";
	}

	public void SetWeatherChance(int val)
	{
		WeatherChanceLabel.Text = val.ToString();
	}

	public void SetWeatherType(WeatherController.WeatherType weather)
	{
		// The combo item text has to equal the WeatherType member name for SetSelection to find
		// it.
		WeatherTypeSelection.SetSelection(weather.ToString());
	}
	
	public void SetInitialWaveDelay(float val)
	{
	}
	
	public void SetStoryDelay(float val)
	{
		StoryDelayLabel.Text = val.ToString(FloatPrecision);
	}

	public void SetStoryCreepIndex(int val)
	{
		StoryCreepIndexLabel.Text = val.ToString();
	}
	
	/// <summary>
	/// index selects both the toggle and the indicator sprite, so it must be valid for
	/// m_CreepSpawnLocationToggles and m_PortalIndicatorNames.
	/// </summary>
	public void SetCreepSpawnLocation(int selectedCreepIndex, int index)
	{
		// Display the toggle as enabled
		m_CreepSpawnLocationToggles[index].IsChecked = true;
		SetCreepPortalIndicator(selectedCreepIndex, index);
	}
	
	public void SetAllowedSpawnLocations(List<SpawnLocationController.SpawnLocationColors> availableSpawnLocations)
	{
		// Every toggle is shown first, and then each location in the list is hidden. Values
		// outside the toggle array are skipped.
		for (int i = 0; i < m_CreepSpawnLocationToggles.Length; ++i)
		{
			// Display toggles as a vailable
			m_CreepSpawnLocationToggles[i].Hide(false);
		}
		
		for (int i = 0; i < availableSpawnLocations.Count; ++i)
		{
			int allowedIndex = (int)availableSpawnLocations[i];
			
			// Hide toggles as unavailable
			if (allowedIndex >= 0 && allowedIndex < m_CreepSpawnLocationToggles.Length)
			{
				m_CreepSpawnLocationToggles[allowedIndex].Hide(true);
			}
		}
	}
		
	// Wave Statistic updates
	public void SetTotalWaveHealth(int waveIndex, float health)
	{
		// waveIndex is zero based, in the order that ShowWaveStats added the rows.
		m_WaveStatUIs[waveIndex].SetWaveHealth(health);
	}
	
	public void SetTotalWaveGold(int waveIndex, int gold)
	{
		m_WaveStatUIs[waveIndex].SetWaveGold(gold);
	}
	
	public void SetTotalWaveCrystals(int waveIndex, int crystals)
	{
		m_WaveStatUIs[waveIndex].SetWaveCrystal(crystals);
	}
	
	public void SetTotalWaveSpeed(int waveIndex, float speed)
	{
		m_WaveStatUIs[waveIndex].SetWaveSpeed(speed);
	}

	private void OnTabSelectionChanged(string selection)
	{		
		// Reselecting the current tab returns early, so its panel is not switched off and on
		// again.
		if(m_PrevTabSelection == TabSelection.GetSelectedIndex())
        {
            return;
        }

		// The previous panel is turned off before the index is updated, which keeps exactly one
		// panel in m_Panels active.
		m_Panels[m_PrevTabSelection].gameObject.SetActive(false);
		m_PrevTabSelection = TabSelection.GetSelectedIndex();
		m_Panels[m_PrevTabSelection].gameObject.SetActive(true);
		
		switch((Panels)m_PrevTabSelection)
		{
			// Settings apply to the whole level, so the wave picker and the add and delete wave
			// buttons are hidden.
			case Panels.Settings:
				WaveSelection.Hide(true);
				AddWaveButton.Hide(true);
				DeleteWaveButton.Hide(true);
				break;
			
			// The all-waves view keeps the wave picker so a single wave can be chosen again.
			// Adding and deleting waves is turned off, and the world is asked to send the
			// statistics for every wave.
			case Panels.AllWaves:
				WaveSelection.Hide(false);
				AddWaveButton.Hide(true);
				DeleteWaveButton.Hide(true);
				
				// Show all the statistics
				m_World.SendMessage("ShowAllWaves");
				break;
				
			// Creeps and Storyline edit one wave, so every wave control is shown.
			default:
				WaveSelection.Hide(false);
				AddWaveButton.Hide(false);
				DeleteWaveButton.Hide(false);
				break;
		}
	}
	
	public override void CloseMenu()
	{
		// Close this menu and go back to the level editor menu
		if(m_LevelEditorMenu != null)
		{
			// Shows the level editor menu again before this menu hides itself.
			m_LevelEditorMenu.Hide(false);
		}
		Hide (true);
	}
	
	public override void Hide(bool tf)
	{
		base.Hide (tf);
		
		// We just left the menu, refresh wave selection
		if (!tf)
		{
			// When the menu is being shown (tf false), the current wave selection is replayed.
			// This puts the tab in line with the selected wave and sends WaveSelected to the world
			// again.
			OnWaveSelectionChanged(WaveSelection.Selection);
		}
		
		// Enable level editor and camera
		if (m_LevelEditorMenu != null)
		{
			// The level editor's grid object creation and 3D camera are on only while this menu is
			// hidden, and off while it is shown.
			m_LevelEditorMenu.EnableGridObjectCreation(tf);
			m_LevelEditorMenu.Enable3dCamera(tf);
		}
		
	}
	
	/// <summary>
	/// Each of these handlers sends only a signed step to the world, which applies it and reports
	/// the new value back through the Set methods.
	/// </summary>
	void OnHealthMinus() 										{ m_World.SendMessage("ModifyCreepHealth", -IntMod); }
	void OnHealthPlus() 										{ m_World.SendMessage("ModifyCreepHealth", IntMod); }
	void OnSpeedMinus() 										{ m_World.SendMessage("ModifyCreepSpeed", -FloatMod/2);	}
	void OnSpeedPlus() 											{ m_World.SendMessage("ModifyCreepSpeed", FloatMod/2);	}
    void OnCoinMinus()                                          { m_World.SendMessage("ModifyCreepStoreCoinsValue", -IntMod); }
    void OnCoinPlus()                                           { m_World.SendMessage("ModifyCreepStoreCoinsValue", IntMod); }
	void OnGoldMinus()											{ m_World.SendMessage("ModifyCreepGoldValue", -IntMod); }
    void OnGoldPlus()                                           { m_World.SendMessage("ModifyCreepGoldValue", IntMod); }
	void OnSpawnDelayMinus()            { m_World.SendMessage("ModifyCreepSpawnDelay", -FloatMod); }
	void OnSpawnDelayPlus()             { m_World.SendMessage("ModifyCreepSpawnDelay", FloatMod); }
	public void OnLinePositionMinus(int creepIndex) { m_World.SendMessage("SubtractLinePosition", creepIndex); }
	public void OnLinePositionPlus(int creepIndex)  { m_World.SendMessage("AddLinePosition", creepIndex); }
	void OnInitialWaveDelayMinus()		{ m_World.SendMessage("ModifyInitialWaveDelay", -IntMod); }
	void OnInitialWaveDelayPlus()		{ m_World.SendMessage("ModifyInitialWaveDelay", IntMod); }
	void OnStoryDelayMinus()	 		{ m_World.SendMessage("ModifyStoryDelay", -FloatMod); }
	void OnStoryDelayPlus()		 		{ m_World.SendMessage("ModifyStoryDelay", FloatMod); }
	void OnStoryCreepIndexMinus() 		{ m_World.SendMessage("ModifyStoryCreepIndex", -IntMod); }
	void OnStoryCreepIndexPlus()		{ m_World.SendMessage("ModifyStoryCreepIndex", IntMod); }
	/// <summary>
	/// RequireReceiver makes Unity log an error if nothing on m_World handles SetCreepSpawnId. The
	/// ids 0 to 2 match the portal indicator names.
	/// </summary>
	void OnSetCreepSpawnLocation00()	{ m_World.SendMessage("SetCreepSpawnId", 0, SendMessageOptions.RequireReceiver); }
	void OnSetCreepSpawnLocation01()	{ m_World.SendMessage("SetCreepSpawnId", 1, SendMessageOptions.RequireReceiver); }
	void OnSetCreepSpawnLocation02()	{ m_World.SendMessage("SetCreepSpawnId", 2, SendMessageOptions.RequireReceiver); }
	
	public void OnTotalWaveHealthMinus(int waveIndex)	{ m_World.SendMessage("SubtractTotalWaveHealth", waveIndex); }
	public void OnTotalWaveHealthPlus(int waveIndex)	{ m_World.SendMessage("AddTotalWaveHealth", waveIndex); }
	public void OnTotalWaveSpeedMinus(int waveIndex)	{ m_World.SendMessage("SubtractTotalWaveSpeed", waveIndex); }
	public void OnTotalWaveSpeedPlus(int waveIndex)		{ m_World.SendMessage("AddTotalWaveSpeed", waveIndex); }
	
	public void OnWavePositionMinus(int waveIndex)	{ m_World.SendMessage("SubtractWavePosition", waveIndex); }
	public void OnWavePositionPlus(int waveIndex)	{ m_World.SendMessage("AddWavePosition", waveIndex); }

	void OnAddCreep()
	{		
		// Sends the creep type currently chosen in the selection panel, and the world adds the
		// creep to its data.
		m_World.SendMessage("AddCreep", m_CreepTypeSelection.m_CreepType);
	}
	
	void OnCopyCreep()
	{		
		m_World.SendMessage("CopyCreep");
	}
	
	void OnDeleteCreep()
	{		
		m_World.SendMessage("DeleteCreep");
	}
	
	void OnCreepTypeChanged(GameObject button)
	{
		CreepTypeSelection newType = button.GetComponent<CreepTypeSelection>();
		ChangedCreepTypeSelection(newType);
	}

	/// <summary>
	/// Keeps the current choice so OnCancelCreepSelection can restore it after the user browses
	/// other types.
	/// </summary>
	private void SelectCreepButtonPressed()
	{
		m_CreepSelectionPanel.gameObject.SetActive(true);
		m_PrevCreepTypeSelection = m_CreepTypeSelection;
		ChangedCreepTypeSelection(m_CreepTypeSelection);
	}
	
	void OnAcceptCreepSelection()
	{
		m_CreepSelectionPanel.gameObject.SetActive(false);
		
		// On accept, the select button takes the background sprite of the chosen type's toggle.
		SelectCreepButton.m_Background.spriteName = m_CreepTypeSelection.GetComponent<ToggleButton>().Background.spriteName;
	}
	
	void OnCancelCreepSelection()
	{
		m_CreepSelectionPanel.gameObject.SetActive(false);
		
		// Refresh stats
		m_CreepTypeSelection = m_PrevCreepTypeSelection;
		ChangedCreepTypeSelection(m_CreepTypeSelection);
	}

	private void OnCreepSelected(GameObject selected)
	{
		// The clicked object is a child of the list item, so the ListItem is read from its parent.
		OnCreepSelected_Internal(selected.transform.parent.GetComponent<ListItem>().Id);
	}
	
	private void OnCreepSelected_Internal(int listId)
	{
		ShowCreepStats(true);
		m_World.SendMessage("CreepSelected", listId);
	}
	
	/// <summary>
	/// A null selection changes nothing. Otherwise it becomes the current choice, its toggle is
	/// checked, and the name, base stats and description are loaded from the entity factory.
	/// </summary>
	private void ChangedCreepTypeSelection(CreepTypeSelection selection)
	{
		if (selection != null)
		{
			m_CreepTypeSelection = selection;
			selection.GetComponent<ToggleButton>().IsChecked = true;
			CreepSelectionNameLabel.Text = m_EnityFactory.GetCreepName(m_CreepTypeSelection.m_CreepType);
			CreepSelectionBaseHealthLabel.Text = m_EnityFactory.GetBaseCreepHealth(m_CreepTypeSelection.m_CreepType).ToString("f0");
			CreepSelectionBaseSpeedLabel.Text = m_EnityFactory.GetBaseCreepSpeed(m_CreepTypeSelection.m_CreepType).ToString("f2");
			CreepSelectionDescriptionLabel.Text = m_EnityFactory.GetCreepDescription(m_CreepTypeSelection.m_CreepType);
		}
	}

	void OnAddWave()
	{
		AddWave();
	}
	
	void OnDeleteWave()
	{
		DeleteWave();
	}
	
	private string CreateWaveName()
	{
		// NumItems counts "All Waves" too, so with "Wave 1" and "All Waves" present (2 items) the
		// new name is "Wave 2".
		return string.Format("{0} {1}", "Wave", WaveSelection.NumItems);
	}
	
	public void AddWave()
	{
		// Max number of waves
		if (WaveSelection.NumItems <= GameDefines.MaxNumCreepWaves)
		{
			AddWave(CreateWaveName());
		}
	}
	
	private void AddWave(string waveName)
	{				
		// The index NumItems-1 inserts before "All Waves", which keeps it last.
		WaveSelection.InsertItem(WaveSelection.NumItems-1, waveName); // Before last item, "All Waves"
		WaveSelection.SetSelection(waveName);
		m_World.SendMessage("AddWave");
	}
	
	/// <summary>
	/// Adds a wave name without selecting it or messaging the world. This suits filling the combo
	/// box from existing level data.
	/// </summary>
	public void AddWaveToComboBox()
	{
		WaveSelection.InsertItem(WaveSelection.NumItems-1, CreateWaveName());
	}
	
	private void DeleteWave()
	{
		// Two items means one wave plus "All Waves", and the last wave is never removed.
		if (WaveSelection.NumItems == 2) // At least 2, should always have 1 wave and "All Waves"
		{
			return;
		}
		
		// The index is read before removal so the previous wave can be selected afterwards.
		int index = WaveSelection.FindIndexOfItem(WaveSelection.Selection);
		WaveSelection.RemoveItem(WaveSelection.Selection);		
		
		// Fix indexes, thus fixing display
		for( int i = 0; i < WaveSelection.NumItems-1; ++i) // Not the last item ("All Waves")
		{
			// The remaining waves are renamed by position. From Wave 1, 2, 3, deleting Wave 2
			// renames the old Wave 3 to Wave 2.
			WaveSelection.SetItem(i, string.Format("{0} {1}", "Wave", i+1));
		}

		// No index is sent, so the world deletes whichever wave it has selected. This relies on
		// the world's selection matching this combo box.
		m_World.SendMessage("DeleteWave");
		
		// When the first wave was deleted, no new selection is set here.
		if (index > 0)
		{
			WaveSelection.SetSelection(index-1);
		}
	}

	void DeleteAllWaves()
	{
		WaveSelection.RemoveAllItems();
	}
	
	private void OnWaveSelectionChanged(string selection)
	{
		int index = WaveSelection.GetSelectedIndex();
		// The last index is always "All Waves". Any other index is a zero-based wave index that
		// matches the world's wave order.
		if(index == WaveSelection.NumItems-1) // Last item ("All Waves")
		{
			TabSelection.SetSelection((int)Panels.AllWaves);
		}
		else
		{
			TabSelection.SetSelection((int)Panels.Creeps);
			m_World.SendMessage("WaveSelected", WaveSelection.GetSelectedIndex());
		}
	}
	
	private void OnMinusStartingGold()	{ m_World.SendMessage("ModifyStartingGold", -IntMod); }
	private void OnPlusStartingGold()	{ m_World.SendMessage("ModifyStartingGold", IntMod); }

	private void OnWeatherChanceMinus()	{ m_World.SendMessage("ModifyWeatherChance", -IntMod); }
	private void OnWeatherChancePlus()	{ m_World.SendMessage("ModifyWeatherChance", IntMod); }

	private void OnWeatherSelected(string selection)
	{
		// The combo text is parsed without regard to case. Enum.Parse throws if the text names no
		// WeatherType member.
		WeatherController.WeatherType weather = (WeatherController.WeatherType)Enum.Parse(typeof(WeatherController.WeatherType), selection, true /*ignore case*/);
		m_World.SendMessage("WeatherSelected", weather);
	}

	private void OnSubmitLevelName(string levelName)
	{
		m_World.SendMessage("SetLevelName", levelName);
	}
	
	private void OnStoryTypeSelectionChanged(string selection)
	{
		// The ShowTime is cast from the combo index, so the combo item order must match the
		// StoryData.ShowTime enum order.
		m_World.SendMessage("StorySelected", SelectedStoryShowTime);
		StoryModified();
	}
	
	public void StoryModified()
	{
        // Story options appear only when there is text. The creep index option also needs a show
        // time tied to a creep spawning or dying.
        bool hasText = !string.IsNullOrEmpty(StoryTextInput.Text);
		m_StoryOptions.SetActive(hasText);
		m_StoryCreepIndexOption.SetActive(hasText && IsCreepRelatedStorySelected());
	}

	private bool IsCreepRelatedStorySelected()
	{
		return (SelectedStoryShowTime == StoryData.ShowTime.Creep_Death
		     || SelectedStoryShowTime == StoryData.ShowTime.Creep_Spawn);
	}

	private void OnSubmitStoryText(string text)
	{
		// Uses the text passed with the submit event, while OnSaveStoryText below reads the input
		// box itself. Both send the same AddStory message.
		m_World.SendMessage("AddStory", new StoryData(SelectedStoryShowTime, text));
	}

	private void OnSaveStoryText()
	{
		m_World.SendMessage("AddStory", new StoryData(SelectedStoryShowTime, StoryTextInput.Text));
	}
	
	private void OnClearStoryText()
	{		
		// The story is removed by show time, so each show time holds at most the one story
		// addressed by this key.
		m_World.SendMessage("DeleteStory", SelectedStoryShowTime);
	}
	
	public void SetStoryText(string text)
	{
		// Sets the input box only. It does not call StoryModified, so the option panels are not
		// updated by this call.
		StoryTextInput.Text = text;
	}
}
