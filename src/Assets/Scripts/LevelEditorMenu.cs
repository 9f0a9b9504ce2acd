/*
 * Drives the level editor's on-screen controls: a file options popup, a brush popup, panels of
 * prop toggles for each brush, a theme panel and a feedback box. Most actions are forwarded by
 * name through SendMessage to m_World, so method names on that object form the contract. Popups
 * open by playing each button's TweenPosition forward. They close by playing it back, with a
 * finish callback that hides the buttons. Two name fields track the selected prop and the one
 * before it, so switching from eraser back to pencil restores the earlier prop.
 */
using UnityEngine;
using System.Collections;

public class LevelEditorMenu : AceMenu
{
    /// <summary>
    /// Indexes m_Brushes only for Pencil and Trigger; the Eraser and CameraPan buttons have their
    /// own fields. Every value can still be stored in m_SelectedBrushType.
    /// </summary>
    private enum Brushes
    {
        Pencil,
        Trigger,
        Eraser,
        CameraPan
    }

    /// <summary>
    /// Values index m_Buttons from the base menu, so the order must match that array.
    /// </summary>
    private enum Buttons
    {
        ObjectAccept,
        ObjectCancel,
        ShowGridObjectSelection,
        Feedback,
    }

    /// <summary>
    /// Values index m_ComboBoxes. AnyComboBoxOpen checks every element of the array, not only the
    /// ones with a property here.
    /// </summary>
    private enum ComboBoxes
    {
        GridObjectSelection,
        TextureSelection,
        FileMenu,
        GridObjectCategory
    }

    /// <summary>
    /// Used only as switch keys in PerformOption; each button callback below maps to one value.
    /// </summary>
    private enum FileOptions
    {
        Main_Menu,
        New,
        Open,
        Play_Test,
        Save,
        Theme,
        Settings,
        Upload,
    }

    /// <summary>
    /// Values index m_GridObjectSets, one panel of prop toggles for each brush that places objects.
    /// </summary>
    private enum GridObjectSet
    {
        Pencil,
        Trigger
    }

    /// <summary>
    /// Values index m_PropButtons, so the prop toggles in that array must follow this order.
    /// </summary>
    private enum Props
    {
        Stone,
        Grass,
        Rock,
        Tree,
        Plateau,
        Start,
        End,
        Star,
    }

    private enum Toggles
    {
        RecordStart,
        RecordPause
    }

    /// <summary>
    /// Stone is the fallback prop name. It is the initial selection, and it is chosen when the
    /// start or end prop is disabled while checked.
    /// </summary>
    const string Stone = "Stone";
    const string Star = "Star";
    /// <summary>
    /// Shown as the selection name while the eraser brush is active.
    /// </summary>
    const string EraserName = "Eraser";

    public AceMenuItemComboBox[] m_ComboBoxes;

    public LevelSettingsMenu m_LevelSettingsMenu;

    public UIPanel m_GridObjectPanel;
    public UIPanel m_ThemeSelectPanel;
    public UISlicedSprite m_GridObjectPanelBackground;

    public MenuItemButton[] m_Options;
    public MenuItemButton[] m_Brushes;
    public MenuItemButton m_Eraser;
    public MenuItemButton m_CameraPan;

    public ToggleButton[] m_PropButtons;
    public ToggleButton m_SelectedBrush;
    public ToggleButton m_OptionToggle;

    public GameObject[] m_GridObjectSets;
    public ThemeOption[] m_ThemeOptions;
    public YesNoMenu m_YesNoMenu;
    public InputBoxMenu m_FeedbackMenu;

    /// <summary>
    /// Starts as Pencil, the first enum value.
    /// </summary>
    private Brushes m_SelectedBrushType;
    /// <summary>
    /// Holds the name to restore when leaving the eraser. OnObjectSelected and OnEraserSelected
    /// copy the current name here before replacing it.
    /// </summary>
    private string m_PreviousSelectionName = Stone;
    private string m_SelectedGridObjectDisplayName = Stone;

    public AceMenuItemComboBox GridObjectSelection { get { return m_ComboBoxes[(int)ComboBoxes.GridObjectSelection]; } }
    public AceMenuItemComboBox FileMenu { get { return m_ComboBoxes[(int)ComboBoxes.FileMenu]; } }
    public AceMenuItemComboBox GridObjectCategory { get { return m_ComboBoxes[(int)ComboBoxes.GridObjectCategory]; } }
    public MenuItemButton ObjectCancel { get { return m_Buttons[(int)Buttons.ObjectCancel]; } }
    public MenuItemButton ShowGridObjectSelection { get { return m_Buttons[(int)Buttons.ShowGridObjectSelection]; } }
    public MenuItemButton FeedbackButton { get { return m_Buttons[(int)Buttons.Feedback]; } }
    public string SelectedGridObjectDisplayName { get { return m_SelectedGridObjectDisplayName; } }
    private MenuItemButton PencilBrush { get { return m_Brushes[(int)Brushes.Pencil]; } }
    private MenuItemButton TriggerBrush { get { return m_Brushes[(int)Brushes.Trigger]; } }
    private MenuItemButton EraserBrush { get { return m_Eraser; } }
    private MenuItemButton CameraPanBrush { get { return m_CameraPan; } }

    private ToggleButton StoneProp { get { return m_PropButtons[(int)Props.Stone]; } }

    private ToggleButton StarProp { get { return m_PropButtons[(int)Props.Star]; } }
    
    private GameObject PencilGridObjectSet { get { return m_GridObjectSets[(int)GridObjectSet.Pencil]; } }
    private GameObject TriggerGridObjectSet { get { return m_GridObjectSets[(int)GridObjectSet.Trigger]; } }
    public ToggleButton StartSpawnProp { get { return m_PropButtons[(int)Props.Start]; } }
    public ToggleButton EndSpawnProp { get { return m_PropButtons[(int)Props.End]; } }
    private ToggleButton RecordStart { get { return m_Toggles[(int)Toggles.RecordStart]; } }
    private ToggleButton RecordPause { get { return m_Toggles[(int)Toggles.RecordPause]; } }

	void Start()
    {
        // Labels the show-selection button with the initial prop name.
        ShowGridObjectSelection.ButtonText = m_SelectedGridObjectDisplayName;
    }
    
    public void AddGridObjectItem( string itemName )
    {
        GridObjectSelection.AddItem( itemName );    
    }

    public void SetGridObjectSelection( string selection )
    {
        GridObjectSelection.SetSelection( selection );
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  Top-level option menu callbacks
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private void OnMainMenuButtonPressed()
    {
        PerformOption( FileOptions.Main_Menu );
    }

    private void OnNewButtonPressed()
    {
        PerformOption( FileOptions.New );
    }

    private void OnOpenButtonPressed()
    {
        PerformOption( FileOptions.Open );
    }

    private void OnPlayTestButtonPressed()
    {
        PerformOption( FileOptions.Play_Test );
    }

    private void OnSaveButtonPressed()
    {
        PerformOption( FileOptions.Save );
    }

    private void OnWaveSettingsButtonPressed()
    {
        PerformOption( FileOptions.Settings );
    }

    private void OnThemeButtonPressed()
    {
        PerformOption( FileOptions.Theme );
    }
    
    private void OnUploadLevelButtonPressed()
    {
        PerformOption( FileOptions.Upload );
    }

    /// <summary>
    /// Each case passes a message name to m_World with SendMessage, which by default logs an error
    /// if no component there has a method of that name. Renaming a handler on the world object
    /// therefore needs the matching string changed here.
    /// </summary>
    private void PerformOption( FileOptions option )
    {
        switch ( option )
        {
            case FileOptions.New:
                {
                    m_World.SendMessage( "ConfirmReset" );
                    break;
                }
            case FileOptions.Open:
                {
                    m_World.SendMessage( "OnOpen" );
                    break;
                }
            case FileOptions.Save:
                {
                    m_World.SendMessage( "OnSave" );
                    break;
                }
            case FileOptions.Settings:
                {
                    // Settings is the only option that also changes menu visibility here, besides
                    // telling the world to show the wave editor.
                    m_World.SendMessage( "OnShowWaveEditor", true );
                    Hide( true );
                    m_LevelSettingsMenu.Hide( false );
                    break;
                }
            case FileOptions.Play_Test:
                {
                    m_World.SendMessage( "ConfirmPlayTestLevel" );
                    break;
                }
            case FileOptions.Theme:
                {
                    ShowThemeSelectPanel( true );
                    break;
                }
            case FileOptions.Main_Menu:
                {
                    m_World.SendMessage( "ConfirmReturnToMainMenu" );
                    break;
                }
            case FileOptions.Upload:
                {
                    m_World.SendMessage( "ConfirmUploadLevel" );
                    break;
                }
        }

        // Whichever option ran, the options popup closes and its toggle is unchecked, so the
        // toggle matches the closed popup.
        ClosePopupMenu( m_Options, "OnOptionTweenFinished" );
        m_OptionToggle.IsChecked = false;
    }

    /// <summary>
    /// Returns true as soon as one combo box reports open; an empty array gives false.
    /// </summary>
    public bool AnyComboBoxOpen()
    {
        foreach ( var comboBox in m_ComboBoxes )
        {
            if ( comboBox.IsOpen )
            {
                return true;
            }
        }

        return false;
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  Theme select callbacks
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private void ShowThemeSelectPanel( bool show )
    {
        m_ThemeSelectPanel.gameObject.SetActive( show );
    }

    private void HideThemeSelectPanel()
    {
        ShowThemeSelectPanel( false );
    }

    void OnObjectSelected( GameObject selectedObject )
    {
        // a set with nothing chosen (its props all locked) creates nothing
        EnableGridObjectCreation( selectedObject != null );
        if ( selectedObject == null )
            return;

        // The old name is saved first so that a later switch from eraser to pencil can restore it.
        m_PreviousSelectionName = m_SelectedGridObjectDisplayName;
        // Requires the toggle's parent to carry a GridObjectReference; that object's display name
        // becomes the selection name.
        m_SelectedGridObjectDisplayName = selectedObject.transform.parent.GetComponent<GridObjectReference>().m_GridObject.DisplayName;
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  Grid object selection callbacks
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private void OnShowGridObjectSelection()
    {
        m_GridObjectPanel.gameObject.SetActive( true );
    }

    /// <summary>
    /// Hides every prop set, shows only the pencil set and puts back the name saved by
    /// OnEraserSelected. For example, with Tree selected, choosing the eraser stores Tree and shows
    /// Eraser. Choosing the pencil sets Tree again, then OnObjectSelected replaces it with
    /// whichever pencil prop is checked.
    /// </summary>
    public void OnPencilSelected()
    {
        ShowGridObjectPanel( false );
        PencilGridObjectSet.SetActive( true );
        EnableCameraPanning( false );
        EnableGridObjectCreation( true );
        m_SelectedGridObjectDisplayName = m_PreviousSelectionName;

        SelectBrush( PencilBrush.m_Background.spriteName, Brushes.Pencil );

        OnObjectSelected( GetSelectedGridObject( PencilGridObjectSet ));
    }

    /// <summary>
    /// Unlike the pencil, this does not restore the saved name. The name changes only if a trigger
    /// prop is checked.
    /// </summary>
    public void OnTriggerSelected()
    {
        ShowGridObjectPanel( false );
        TriggerGridObjectSet.SetActive( true );
        EnableCameraPanning( false );
        EnableGridObjectCreation( true );

        SelectBrush( TriggerBrush.m_Background.spriteName, Brushes.Trigger );

        OnObjectSelected( GetSelectedGridObject( TriggerGridObjectSet ));
    }
    
    /// <summary>
    /// Grid object creation stays enabled with the eraser and no prop set is shown. Only the
    /// displayed name changes, and it is saved first so the pencil can restore it.
    /// </summary>
    public void OnEraserSelected()
    {
        ShowGridObjectPanel( false );
        EnableCameraPanning( false );
        EnableGridObjectCreation( true );

        m_PreviousSelectionName = m_SelectedGridObjectDisplayName;
        m_SelectedGridObjectDisplayName = EraserName;

        SelectBrush( EraserBrush.m_Background.spriteName, Brushes.Eraser );
    }

    /// <summary>
    /// Panning is the only brush that turns grid object creation off.
    /// </summary>
    public void OnCameraPanSelected()
    {
        ShowGridObjectPanel( false );
        EnableGridObjectCreation( false );
        EnableCameraPanning( true );

        SelectBrush( CameraPanBrush.m_Background.spriteName, Brushes.CameraPan );
    }
    
    /// <summary>
    /// Copies the chosen brush's sprite onto the collapsed brush toggle, unchecks that toggle and
    /// closes the brush popup. The stored type records which brush is active.
    /// </summary>
    private void SelectBrush( string brushName, Brushes brushType )
    {
        m_SelectedBrushType = brushType;
        m_SelectedBrush.SetBackgroundImage( brushName );
        m_SelectedBrush.IsChecked = false;
        ClosePopupMenu( m_Brushes, "OnBrushTweenFinished" );
    }

    /// <summary>
    /// Returns the first checked toggle's object among the parent's children, or null when none is
    /// checked, which OnObjectSelected treats as nothing to create. GetComponentsInChildren without
    /// arguments skips inactive objects, so the brush handlers activate the set before calling
    /// this.
    /// </summary>
    private GameObject GetSelectedGridObject( GameObject parent )
    {
        ToggleButton[] toggleButtons = parent.GetComponentsInChildren<ToggleButton>( );

        for ( int i = 0; i < toggleButtons.Length; ++i )
        {
            if ( toggleButtons[i].IsChecked )
            {
                return toggleButtons[i].gameObject;
            }
        }

        return null;
    }
    
    
    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  Option and Brush popup menu open/close functions
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private void OnOptionsMenu( bool show )
    {
        if ( show )
        {
            OpenPopupMenu( m_Options );
        }
        else
        {
            // Unchecking here keeps the toggle in step with the popup when closing is requested
            // directly.
            m_OptionToggle.IsChecked = false;

            ClosePopupMenu( m_Options, "OnOptionTweenFinished" );
        }
    }
    
    public void OnBrushMenu( bool show )
    {
        if ( show )
        {
            OpenPopupMenu( m_Brushes );
        }
        else
        {
            m_SelectedBrush.IsChecked = false;
            ClosePopupMenu( m_Brushes, "OnBrushTweenFinished" );
        }   
    }

    private void OpenBrushMenu( MenuItemButton[] brushes )
    {
        int brushPosition = 0;

        for ( int i = 0; i < brushes.Length; ++i )
        {
            TweenPosition tweener = brushes[i].GetComponent<TweenPosition>();

            if ( tweener != null && i != (int)m_SelectedBrushType )
            {
                tweener.to = new Vector3( tweener.to.x, 55f + 150f * brushPosition, tweener.to.z );
                brushes[i].Show();
                tweener.eventReceiver = null;
                tweener.Play( true );
            }
        }
    }

    /// <summary>
    /// Each button is shown before its tween plays forward. Clearing eventReceiver stops the close
    /// callback left by ClosePopupMenu from firing at the end of this opening tween and hiding the
    /// buttons again.
    /// </summary>
    private void OpenPopupMenu( MenuItemButton[] buttons )
    {
        for ( int i = 0; i < buttons.Length; ++i )
        {
            TweenPosition tweener = buttons[i].GetComponent<TweenPosition>();

            if ( tweener != null )
            {
                buttons[i].Show();
                tweener.eventReceiver = null;
                tweener.Play( true );
            }
        }
    }

    /// <summary>
    /// Plays each tween backward and has the tweener call the named method on this object when it
    /// finishes; OnOptionTweenFinished or OnBrushTweenFinished then hides the buttons. Buttons
    /// without a TweenPosition are not animated.
    /// </summary>
    private void ClosePopupMenu( MenuItemButton[] buttons, string tweenCompleteCallback )
    {
        for ( int i = 0; i < buttons.Length; ++i )
        {
            TweenPosition tweener = buttons[i].GetComponent<TweenPosition>();

            if ( tweener != null )
            {
                tweener.eventReceiver = gameObject;
                tweener.callWhenFinished = tweenCompleteCallback;
                tweener.Play( false );
            }
        }
    }
    
    /// <summary>
    /// Turns every grid object set on or off. The brush handlers pass false to clear them before
    /// enabling one set.
    /// </summary>
    private void ShowGridObjectPanel( bool show )
    {
        for ( int i = 0; i < m_GridObjectSets.Length; ++i )
        {
            m_GridObjectSets[i].SetActive( show );
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  TweenPosition callbacks
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    void OnOptionTweenFinished()
    {
        // Runs once for each tweener that finishes, and hides every option button each time.
        for ( int i = 0; i < m_Options.Length; ++i )
        {
            m_Options[i].Hide();       
        }
    }

    void OnBrushTweenFinished()
    {
        for ( int i = 0; i < m_Brushes.Length; ++i )
        {
            m_Brushes[i].Hide();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //  Communication callbacks
    //
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetThemeSelection( string themeName )
    {
        // Checks only the option whose ThemeName equals themeName exactly; an unknown name leaves
        // all options unchecked.
        for ( int i = 0; i < m_ThemeOptions.Length; ++i )
        {
            m_ThemeOptions[i].m_Toggle.IsChecked = ( m_ThemeOptions[i].ThemeName == themeName );   
        }
    }

    /// <summary>
    /// Disabling the start prop while it is checked moves the selection to the stone. Both name
    /// fields are set to Stone, so a later pencil switch cannot restore the start prop.
    /// </summary>
    public void SetStartLocationPropEnabled( bool enabled )
    {
        StartSpawnProp.SetEnabled( enabled );

        if ( !enabled && StartSpawnProp.IsChecked )
        {
            //toggle off start, then toggle on a stone to create nothing instead of a start
            StartSpawnProp.IsChecked = false;

            m_SelectedGridObjectDisplayName = Stone;
            m_PreviousSelectionName = Stone;

            StoneProp.IsChecked = true;
        }
    }

    /// <summary>
    /// Works like the start prop: a disabled end prop never stays selected.
    /// </summary>
    public void SetEndLocationPropEnabled( bool enabled )
    {
        EndSpawnProp.SetEnabled( enabled );

        if ( !enabled && EndSpawnProp.IsChecked )
        {
            //toggle off end, then toggle on a stone to create nothing instead of an end
            EndSpawnProp.IsChecked = false;

            m_SelectedGridObjectDisplayName = Stone;
            m_PreviousSelectionName = Stone;

            StoneProp.IsChecked = true;
        }
    }

    private void EnableCameraPanning( bool enable )
    {
        m_World.SendMessage( "EnableCameraPanning", enable );
    }

    /// <summary>
    /// Public, and also called by OnObjectSelected, which turns creation off when a set has no
    /// checked prop.
    /// </summary>
    public void EnableGridObjectCreation( bool enable )
    {
        m_World.SendMessage( "EnableGridObjectCreation", enable );
    }

    public void Enable3dCamera( bool enable )
    {
        m_World.SendMessage( "Enable3dCamera", enable );
    }

    private void UseTheme( ThemeOption theme )
    {
        // The world receives only the theme's name string.
        m_World.SendMessage( "SetTheme", theme.ThemeName );
    }
    
    private void ShowFeedbackMenu()
    {
        m_FeedbackMenu.Display( "Submit Feedback", "Type here", OnSubmittedFeedback );
    }
    
    private void OnSubmittedFeedback( string input )
    {
        // Runs the post as a coroutine, so sending does not block the menu.
        StartCoroutine( SendFeedbackMail( input ) );
    }
    
    /// <summary>
    /// Posts the text as a single form field named message. The coroutine only waits for the
    /// request to end; nothing reads the response or its error.
    /// </summary>
    private IEnumerator SendFeedbackMail( string input )
    {
        var form = new WWWForm();
        form.AddField( "message", input );

        var web = new WWW( "http://203.0.113.16/SubmitFeedback.php", form );
        
        yield return web;
    }
}
