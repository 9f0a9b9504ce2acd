/*
 * Drives the in-game HUD. Enum-backed accessors map names onto the base arrays m_TextItems,
 * m_Buttons and m_Toggles, and setters write counts into their labels. Ability slots are filled by
 * SetAbilityTypes. ActivateSpecial records the pressed slot, so SetSpecialAbilityCooldownTimer
 * must come after it to animate that slot. Button handlers forward to m_World by message name.
 * Portals made by CreatePortal are kept in m_ActivePortals so BouncePortal can find them, and food
 * rewards are spawned as FoodReward copies. DisplayMessage needs m_MessageQueue, which Start or
 * CreateMessageQueue creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameUIMenu : AceMenu
{
    /// <summary>
    /// Values index m_TextItems. NUM_TEXT_ITEMS is a count, not an item. The Money slot backs the
    /// Magic label.
    /// </summary>
    private enum TextItems
    {
        Annoucement = 0,
        Food = 1,
        Lives = 2,
        Money = 3,
        Score = 4,
        Wave = 5,
        Wave_Word = 6,
        Instructions = 7,
        NUM_TEXT_ITEMS = 8,
    };

    /// <summary>
    /// With no explicit values these are 0 to 3 in declared order, and they index m_Toggles.
    /// </summary>
    private enum Toggles
    {
        FastForward,
        Pause,
        RecordStart,
        RecordPause,
    };

    /// <summary>
    /// Values index m_Buttons. NUM_BUTTONS is a count.
    /// </summary>
    private enum Buttons
    {
        Egg = 0,
        Options = 1,
        Ability_1 = 2,
        Ability_2 = 3,
        Ability_3 = 4,
        PlayTest = 5,
        Start = 6,
        Cancel_Egg = 7,
        RecordShare = 8,
        NUM_BUTTONS = 9,
    };




    /// <summary>
    /// This stays null until Start or CreateMessageQueue runs.
    /// </summary>
    private AceMessageQueue m_MessageQueue;
    public float m_MessageDisplayLength = 2.5f;
    private bool m_ShowStartTips = false;
    /// <summary>
    /// ActivateSpecial writes this and SetSpecialAbilityCooldownTimer reads it. It starts at 0.
    /// </summary>
    private int m_LastUsedSpecialAbilitySlot;

    // helpers - used to switch between diplaying different UI elements at the right time
    public AceMenuItemSprite m_PortalPrefab;
    /// <summary>
    /// CreatePortal picks an entry by the absolute portal id modulo this length.
    /// </summary>
    public string[] m_PortalSpriteNames;
    public PortalLocator m_PortalLocator;
    public AceMenuItemSprite m_LivesIcon;
    public AceMenuItemSprite m_FoodIcon;

    /// <summary>
    /// This prefab is instantiated once per reward, and each copy destroys itself.
    /// </summary>
    public FoodReward m_FoodReward;

    public PauseMenu m_PauseMenu;
    public PlayTestMenu m_PlayTestMenu;

    /// <summary>
    /// There is one entry per ability slot. SetAbilityTypes fills the first abilityTypes.Count
    /// entries.
    /// </summary>
    public AceMenuItemFilledSprite[] m_AbilityTimers;

    public Camera m_OrthoCamera;

    public AceVideoUtils m_VideoUtils;

    bool m_ChargeForFood = true;


    /// <summary>
    /// Three is only the starting capacity. The list grows with each CreatePortal call.
    /// </summary>
    private List<AceMenuItemSprite> m_ActivePortals = new List<AceMenuItemSprite>( 3 );

    /// <summary>
    /// This is indexed by the integer value of Ability.AbilityType, so the order must follow that
    /// enum.
    /// </summary>
    private static readonly string[] AbilityIconNames = { "icon_ability_lightningbolt",        // ALD,
                                                          "icon_ability_meteor",               // ACW,
                                                          "icon_ability_ice_prison",           // MA,
                                                          "icon_ability_pathblocker",          // KODR,
                                                          "icon_ability_dragonpotion",         // DP
                                                          "icon_ability_caltrops"              // CALTROPS
                                                        };




    public MenuItemButton m_StartGameButton;
    public AceMenuItemText m_StartGameText;

    public GameObject m_RecordingGroup;


    // star indicators
    public ToggleButton[] m_StarsCollected;


    public AceMenuItemText Announcement
    {
        get { return m_TextItems[(int)TextItems.Annoucement]; }
    }

    private UILabel Food
    {
        get { return m_TextItems[(int)TextItems.Food].SpriteText; }
    }

    private UILabel Lives
    {
        get { return m_TextItems[(int)TextItems.Lives].SpriteText; }
    }

    private UILabel Magic
    {
        get { return m_TextItems[(int)TextItems.Money].SpriteText; }
    }

    private UILabel Score
    {
        get { return m_TextItems[(int)TextItems.Score].SpriteText; }
    }

    private UILabel Wave
    {
        get { return m_TextItems[(int)TextItems.Wave].SpriteText; }
    }

    private UILabel WaveWord
    {
        get { return m_TextItems[(int)TextItems.Wave_Word].SpriteText; }
    }

    private AceMenuItemText InstructionsText
    {
        get { return m_TextItems[(int)TextItems.Instructions]; }
    }

    private MenuItemButton Egg
    {
        get { return m_Buttons[(int)Buttons.Egg]; }
    }

    private MenuItemButton Options
    {
        get { return m_Buttons[(int)Buttons.Options]; }
    }

    private ToggleButton PauseButton
    {
        get { return m_Toggles[(int)Toggles.Pause]; }
    }

    private ToggleButton FastForward
    {
        get { return m_Toggles[(int)Toggles.FastForward]; }
    }

    private ToggleButton RecordStart
    {
        get { return m_Toggles[(int)Toggles.RecordStart]; }
    }

    private ToggleButton RecordPause
    {
        get { return m_Toggles[(int)Toggles.RecordPause]; }
    }

    private MenuItemButton RecordShare
    {
        get { return m_Buttons[(int)Buttons.RecordShare]; }
    }
    
    private MenuItemButton Ability1
    {
        get { return m_Buttons[(int)Buttons.Ability_1]; }
    }

    private MenuItemButton Ability2
    {
        get { return m_Buttons[(int)Buttons.Ability_2]; }
    }

    private MenuItemButton Ability3
    {
        get { return m_Buttons[(int)Buttons.Ability_3]; }
    }

    private MenuItemButton CancelEgg
    {
        get { return m_Buttons[(int)Buttons.Cancel_Egg]; }
    }

    public MenuItemButton PlayTestButton
    {
        get { return m_Buttons[(int)Buttons.PlayTest]; }
    }

    public MenuItemButton StartButton
    {
        get { return m_Buttons[(int)Buttons.Start]; }
    }


    public AceMessageQueue MessageQueue
    {
        get { return m_MessageQueue; }
    }

    public bool ShowBeginningTips 
    {
        get { return m_ShowStartTips; }
        set { m_ShowStartTips = value; }
    }

    public bool ChargeForFood
    {
        get { return m_ChargeForFood; }
        set { m_ChargeForFood = value; }
    }

    private bool IsVideoSharingSupported
    {
        get { return m_VideoUtils.IsVideoSharingSupported; }
    }

    private void Awake()
    {
        // When video sharing is off the group is hidden here. HidePlaceEggUI and HideSelectionUI
        // check support again, so they never reshow it.
        if( !IsVideoSharingSupported )
        {
            m_RecordingGroup.gameObject.SetActive( false );
        }
    }

    private void Start()
    {
        // CreateMessageQueue builds the same queue. Calling it replaces this one along with any
        // messages waiting in it.
        m_MessageQueue = new AceMessageQueue( m_MessageDisplayLength , Announcement.gameObject );
    }

    
    public void SetAbilityTypes( List<Ability.AbilityType> abilityTypes )
    {
        // reset all ability timers to empty set of icons
        for( int i = 0; i < m_AbilityTimers.Length; ++i )
        {
            m_AbilityTimers[ i ].SetBackgroundImage( "icon_empty" );
            m_AbilityTimers[ i ].SetFilleSpriteImage( "icon_empty" );
            m_AbilityTimers[ i ].SetCollisionEnabled( false );
            m_AbilityTimers[ i ].Text = string.Empty;
        }

        // Unity's GetComponentInChildren, used below, skips inactive objects. The panel is
        // therefore switched on for the loop and then put back in its earlier state.
        bool wasAbilityPanelActive = gameObject.activeSelf;

        gameObject.SetActive( true );

        // add in icons for the abilities chosen in the pregame
        for( int i = 0; i < abilityTypes.Count; ++i )
        {
            int abilityIndex = (int)abilityTypes[ i ];

            // Out-of-range types show the icon at entry 0. The slot still gets the real type and
            // its cost: a type of 9 shows entry 0 but the cost of type 9.
            if( ( abilityIndex < 0 ) || ( abilityIndex >= AbilityIconNames.Length ) )
            {
                abilityIndex = 0;
            }
            m_AbilityTimers[ i ].SetBackgroundImage( AbilityIconNames[ abilityIndex ] );
            m_AbilityTimers[ i ].SetFilleSpriteImage( AbilityIconNames[ abilityIndex ] );
            m_AbilityTimers[ i ].GetComponentInChildren<AbilitySlot>().m_AbilityType = abilityTypes[ i ];
            m_AbilityTimers[ i ].SetCollisionEnabled( true );
            // The label text is the cost returned by the entity factory for that ability type.
            m_AbilityTimers[ i ].Text = AceLevelController.EntityFactory.GetAbilityCost( abilityTypes[ i ] ).ToString();
        }

        gameObject.SetActive( wasAbilityPanelActive );
    }

    public void SetSpecialAbilityCooldownTimer( float cooldownSeconds )
    {
        // This is the slot recorded by the last ActivateSpecial call, not a parameter.
        int abilitySlot = m_LastUsedSpecialAbilitySlot;

        if( ( abilitySlot < 0 ) || ( abilitySlot >= m_AbilityTimers.Length ) )
        {
            Debug.LogError( "SetSpecialAbilityCooldownTimer bad ability slot index: " + abilitySlot );
            return;
        }

        // The fill restarts from empty and refills to full over cooldownSeconds, for example over
        // 10 seconds.
        m_AbilityTimers[ abilitySlot ].SetFillAmount( 0f );
        m_AbilityTimers[ abilitySlot ].FillToAmount( 1.0f , cooldownSeconds );
    }

    public void CreateMessageQueue()
    {
        m_MessageQueue = new AceMessageQueue( m_MessageDisplayLength , Announcement.gameObject );
    }

    private void ActivateSpecial( Ability.AbilityType abilityType , int slotId )
    {
        m_LastUsedSpecialAbilitySlot = slotId;

        // SendMessageUpwards reaches handlers on m_World and on its ancestors.
        m_World.SendMessageUpwards( "OnEnterUseAbilityState" , abilityType );
    }

    public void SetWaveDisplay( int waveNumber , int maxNumWaves )
    {
        // The wave is clamped so the display never passes the maximum: wave 12 of 10 shows "10 /
        // 10".
        if( waveNumber > maxNumWaves )
        {
            waveNumber = maxNumWaves;
        }

        Wave.text = string.Format( "{0} / {1}" , waveNumber , maxNumWaves );
    }

    public void SetWaveText( string text )
    {
        Wave.text = text;
    }

    public void SetMagicDisplay( int amount )
    {
        Magic.text = string.Format( "{0}" , amount );
    }

    public void SetLivesDisplay( int amount )
    {
        Lives.text = string.Format( "{0}" , amount );
    }

    public void SetFoodDisplay( ulong amount )
    {
        Food.text = string.Format( "{0}" , amount );
    }

    public void SetScoreDisplay( int amount )
    {
        Score.text = string.Format( "{0}" , amount );
    }
    
    public void SetInstructionText( string text )
    {
        // dont reset the translated text
        if( text != InstructionsText.Text  )
        {
            InstructionsText.Text = text;
        }

        // Non-empty instructions hide the start button and its text. Empty instructions show them.
        m_StartGameButton.Hide( !string.IsNullOrEmpty( text ) );
        m_StartGameText.Hide( !string.IsNullOrEmpty( text ) );
    }

    public void SetGameplayValues( int magic , ulong food , int score )
    {
        SetMagicDisplay( magic );
        SetFoodDisplay( food );
        SetScoreDisplay( score );
    }

    public void ShowInstructions( bool show )
    {
        InstructionsText.gameObject.SetActive( show );
        m_StartGameButton.Hide( show );
        m_StartGameText.Hide( show );
    }


    public void SetEggEnabled( bool enabled )
    {
        SetControlEnabled( Egg , enabled );
    }

    public void SetOptionControlsEnabled( bool enabled )
    {
        SetControlEnabled( Options , enabled );
        SetControlEnabled( PauseButton , enabled );
        SetControlEnabled( FastForward , enabled );
    }

    public void SetPauseEnabled( bool enabled )
    {
        SetControlEnabled( Options , enabled );
    }

    public void SetNumStarsCollected( int numStars )
    {
        // Stars are only ever checked, never unchecked, so a smaller count leaves the stars from
        // earlier calls checked.
        numStars = Mathf.Min( numStars , m_StarsCollected.Length );

        for( int i = 0; i < numStars; ++i )
        {
            m_StarsCollected[ i ].IsChecked = true;
        }
    }

    private void SetPaused( bool isPaused )
    {
        // This sets the components' enabled flags rather than hiding them, and it also switches
        // off the egg and the three ability buttons.
        FastForward.enabled = Options.enabled = !isPaused;
        
        SetEggEnabled( !isPaused );

        SetAbilitiesEnabled( !isPaused );
    }

    private void OnToggleRecordingGroup( bool on )
    {
        TweenPosition tp = m_RecordingGroup.GetComponent<TweenPosition>();

        // Opening the group plays the tween backward and closing plays it forward.
        tp.Play( !on );
    }

    #region  Buttons

    private void EggButtonPressed()
    {
        m_World.SendMessage( "OnCreateEgg" );
    }

    private void CancelEggButtonPressed()
    {
        m_World.SendMessage( "OnCancelTowerBuilding" , false );
    }

    private void FFButtonPressed()
    {
        // Fast-forward is ignored while paused. PauseButtonPressed reads the fast-forward state
        // when play resumes.
        if( !PauseButton.IsChecked )
        {
            m_World.SendMessage( "OnSetTimeScale" , ( FastForward.IsChecked ? 2.0 : 1.0 ) );
        }
    }

    public void SetFastForwardEnabled( bool enabled )
    {
        SetControlEnabled( FastForward , enabled );
    }

    private void OptionsButtonPressed()
    {
        m_PauseMenu.Show();
    }

    private void PauseButtonPressed()
    {
        // Pause checked sends 0. Unpaused with fast-forward checked sends 2, and without it sends
        // 1.
        float ffScale = FastForward.IsChecked ? 2f : 1f;

        m_World.SendMessage( "OnSetTimeScale" , PauseButton.IsChecked ? 0 : ffScale );
        SetPaused( PauseButton.IsChecked );
    }
    #endregion

    #region Abilities

    public void SetAbilitiesEnabled( bool enabled )
    {
        SetControlEnabled( Ability1 , enabled );
        SetControlEnabled( Ability2 , enabled );
        SetControlEnabled( Ability3 , enabled );
    }

    public void CheckAbilityPrices( ulong currentFood )
    {
        // Only zero versus nonzero is tested: a food count of 1 enables all three ability buttons
        // whatever their costs.
        if( currentFood == 0 )
        {
            SetAbilitiesEnabled( false );
        }
        else
        {
            SetAbilitiesEnabled( true );
        }
    }

    public void SetNumSecondsUntilNextWave( float seconds , int nWaveNum , int numWaves )
    {
        StartCoroutine( SetNumSecondsUntilNextWaveCoroutine( seconds, nWaveNum, numWaves ) );
    }

    IEnumerator SetNumSecondsUntilNextWaveCoroutine( float seconds , int nWaveNum, int numWaves  )
    {
        // Starting from 3 seconds, the label reads 3, 2 and 1 a second apart, and then the wave
        // display returns.
        while( seconds > 0.0f )
        {
            Wave.text = string.Format( "{0} {1}" , "Next Wave in" , seconds.ToString( "f0" ) );
            yield return new WaitForSeconds( 1.0f );
            seconds -= 1f;
        }

        SetWaveDisplay( nWaveNum , numWaves );
    }

    private void PlayTestButtonPressed()
    {
        m_PlayTestMenu.Show();
    }

    private void AbilityButtonPressed( GameObject go )
    {
        // The AbilitySlot on the pressed object supplies both the ability type and the slot
        // number.
        ActivateSpecial( go.GetComponent<AbilitySlot>().m_AbilityType, go.GetComponent<AbilitySlot>().m_SlotId );
    }
    #endregion

    public void DisplayMessage( string text , bool clearQueue )
    {
        // The queue must already exist, from Start or CreateMessageQueue.
        m_MessageQueue.AddMessage( text , clearQueue );
    }

    public void CreatePortal( Vector3 pos , Quaternion rot , int id , bool isStartPoint )
    {
        // ensure it is a positive number less than the list of sprite names. This way if a modder creates a new map that we
        // do not have enough portals for or creates a new portal id we will be able to show something.
        string portalSpriteName = m_PortalSpriteNames[ Mathf.Abs( id ) % m_PortalSpriteNames.Length ];
        
        AceMenuItemSprite curPortal = (AceMenuItemSprite)Instantiate( m_PortalPrefab , pos , rot );
        curPortal.SetSpriteImage( portalSpriteName );
        // The copy is moved under the prefab's parent. Position and rotation are then set again,
        // and the local scale is copied from the prefab.
        curPortal.transform.parent = m_PortalPrefab.transform.parent;
        curPortal.transform.position = pos;
        curPortal.transform.localScale = m_PortalPrefab.transform.localScale;
        curPortal.transform.rotation = rot;

        if( !isStartPoint )
        {
            // Only the sprite name changes, with "start" swapped for "end". Names without "start"
            // stay the same.
            curPortal.Sprite.spriteName = curPortal.Sprite.spriteName.Replace( "start" , "end" );
        }

        // The portal is added both to the base menu items and to m_ActivePortals, which
        // BouncePortal searches.
        m_MenuItems.Add( curPortal );
        m_ActivePortals.Add( curPortal );
    }

    public void HidePortalLocator( bool hide , Vector3 portalPosition )
    {
    }

    public void BouncePortal( Vector3 portalPosition , float duration, bool lostLife )
    {
        for( int i = 0; i < m_ActivePortals.Count; ++i )
        {
            // Matching uses exact x and z equality and ignores y. Portals that are already
            // bouncing are skipped, and only the first match bounces.
            if( m_ActivePortals[i].m_Transform.position.x == portalPosition.x &&
               m_ActivePortals[i].m_Transform.position.z == portalPosition.z &&
               !m_ActivePortals[i].HasEffect( typeof( MenuItemEffect_GrowShrink ) ) )
            {
                m_ActivePortals[ i ].AddEffect( new MenuItemEffect_GrowShrink( m_ActivePortals[ i ] , duration , 0.15f , 1f , true  , null ) );
                break;
            }
        }

        // The lives icon gets a smaller bounce (0.05) than a portal (0.15), and only while it is
        // not already bouncing.
        if( lostLife && !m_LivesIcon.HasEffect( typeof( MenuItemEffect_GrowShrink ) ) )
        {
            m_LivesIcon.AddEffect( new MenuItemEffect_GrowShrink( m_LivesIcon , duration , 0.05f , 1f , true , null ) );
        }
    }
    
    public void HidePlaceEggUI( bool hide )
    {
        // Passing true enters egg placement: the regular HUD hides, and the instructions, Cancel
        // Egg and hatch text appear. Passing false reverses this.
        Announcement.gameObject.SetActive( !hide );
        Food.gameObject.SetActive( !hide );
        Wave.gameObject.SetActive( !hide );
        WaveWord.gameObject.SetActive( !hide );

        InstructionsText.gameObject.SetActive( hide );
        SetInstructionText( AceTranslator.Translate("Tutorial_Game_Hatch") );
        // SetInstructionText just set the start button from the text. These two lines override
        // that with the hide flag.
        m_StartGameButton.Hide(hide);
        m_StartGameText.Hide(hide);

        Egg.gameObject.SetActive( !hide );
        Options.gameObject.SetActive( !hide );
        PauseButton.gameObject.SetActive( !hide );
        FastForward.gameObject.SetActive( !hide );

        if( IsVideoSharingSupported )
        {
            m_RecordingGroup.SetActive( !hide );

            RecordStart.Hide( hide );
            RecordShare.Hide( hide );

            // The pause-recording toggle is touched only while recording has started.
            if( RecordStart.IsChecked )
            {
                RecordPause.Hide( hide );
            }
        }

        // Cancel Egg always shows in the opposite state to the rest of the controls.
        CancelEgg.Hide( !hide );

        for( int i = 0; i < m_AbilityTimers.Length; ++i )
        {
            m_AbilityTimers[ i ].SetVisible( !hide );
        }

        m_FoodIcon.Hide(hide);
    }

    public void HideSelectionUI( bool hide )
    {
        // This works like HidePlaceEggUI, but it leaves the food label, the food icon, the egg and
        // Cancel Egg alone. Instructions follow !hide and are cleared.
        Announcement.gameObject.SetActive( !hide );

        Wave.gameObject.SetActive( !hide );
        WaveWord.gameObject.SetActive( !hide );

        InstructionsText.gameObject.SetActive( !hide );
        SetInstructionText( string.Empty );
        m_StartGameButton.Hide(hide);
        m_StartGameText.Hide(hide);

        Options.gameObject.SetActive( !hide );
        PauseButton.gameObject.SetActive( !hide );
        FastForward.gameObject.SetActive( !hide );

        if( IsVideoSharingSupported )
        {
            m_RecordingGroup.SetActive( !hide );

            RecordStart.Hide( hide );
            RecordShare.Hide( hide );

            if( RecordStart.IsChecked )
            {
                RecordPause.Hide( hide );
            }
        }

        for( int i = 0; i < m_AbilityTimers.Length; ++i )
        {
            m_AbilityTimers[ i ].SetVisible( !hide );
        }
    }

    public void SetFoodRewardData( Vector3 worldSpawnPosition , int foodAmount , FoodReward.RewardAcquired rewardAcquiredCallback )
    {
        // Each call makes a separate reward object. Several rewards can therefore be in flight at
        // once.
        FoodReward rewardImage = (FoodReward)Instantiate( m_FoodReward );

        // set the camera offset to get the right position for the image
        worldSpawnPosition += m_OrthoCamera.transform.position;
        // The reward flies to the food icon. The callback receives foodAmount when the sprite
        // arrives.
        rewardImage.ShowReward( worldSpawnPosition , m_FoodIcon.GetPosition() , foodAmount , rewardAcquiredCallback );
    }

    public void ShowResultsScreen( bool success )
    {
    }

    public bool IsShowingOptions 
    { 
        // This always reports false.
        get{ return false; }
    }
}
