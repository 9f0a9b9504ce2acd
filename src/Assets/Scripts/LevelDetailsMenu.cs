/*
 * Shows one community level's details and lets the player buy, play or report it. SetDetails fills
 * the text items, toggles and star sprites, starts a thumbnail download and asks the downloader
 * whether the level file exists, which decides between the buy and play options. Buying goes
 * through an optional ad prompt into SpendCrystalsForLevel. The downloader callbacks registered in
 * Start later update ownership and show a message. The level id, map URL and price stored by
 * SetDetails are the state every later action reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelDetailsMenu : AceMenu
{
    /// <summary>
    /// Values index m_Buttons from the base menu, so their order must match the button array set up
    /// in the scene.
    /// </summary>
    private enum Buttons
    {
        Buy,
        Play,
    }
    
    /// <summary>
    /// Values index m_TextItems, so the order must match the text item array; a value without a
    /// matching element makes its property throw.
    /// </summary>
    private enum Text
    {
        Creator,
        Downloads,
        LevelName,
        Theme,
        Features,
        Cost,
    }
    
    public CommunityMenu m_CommunityMenu;
    public LevelDispatcher m_LevelDispatcher;
    
    public MeshRenderer m_LevelThumbnail;
    public InputBoxMenu m_InputboxMenu;

    public LevelDownloader m_Downloader;

    public GameObject m_BuyOption;
    public GameObject m_PlayOption;
    public YesNoMenu m_YesNoMenu;
    public ToggleButton[] m_DifficultyToggles;
    public ToggleButton[] m_RatingToggles;
    public UISprite m_LoadingIcon;

    public UISprite[] m_StarsCollected;

    private AceMenuItemText CreatorText { get { return m_TextItems[(int)Text.Creator]; } }
    private AceMenuItemText DownloadsText { get { return m_TextItems[(int)Text.Downloads]; } }
    private AceMenuItemText LevelNameText { get { return m_TextItems[(int)Text.LevelName]; } }
    private AceMenuItemText ThemeText { get { return m_TextItems[(int)Text.Theme]; } }
    private AceMenuItemText FeaturesText { get { return m_TextItems[(int)Text.Features]; } }
    private AceMenuItemText CostText { get { return m_TextItems[(int)Text.Cost]; } }

    private MenuItemButton BuyButton { get { return m_Buttons[(int)Buttons.Buy]; } }
    private MenuItemButton PlayButton { get { return m_Buttons[(int)Buttons.Play]; } }
    
    /// <summary>
    /// Stays 0 until SetDetails runs. The purchase and report steps treat any id of 0 or less as
    /// unset.
    /// </summary>
    private int m_LevelId;
    /// <summary>
    /// Only a starting value: SetDetails overwrites it with the level's own price.
    /// </summary>
    private int m_Price = 200;
    private string m_MapUrl = string.Empty;

    private AceAdNetwork_UnityAds m_AdNetwork;

    void Start()
    {
        // Looked up once. When no ad component exists in the scene, buying skips the watch-an-ad
        // prompt and pays the full price directly.
        m_AdNetwork = FindObjectOfType< AceAdNetwork_UnityAds >();
        m_Downloader.AddDownloadSuccessCallback( LevelDownloadSuccess );
        m_Downloader.AddDownloadFailCallback( LevelDownloadFail );
    }

    /// <summary>
    /// The file path argument is unused. Success switches the menu to the play option and refreshes
    /// the community menu's owned-level list.
    /// </summary>
    void LevelDownloadSuccess( string filepath )
    {
        SetLevelOwned( true );
        m_YesNoMenu.Display( AceTranslator.Translate( "Purchase_Success", LevelNameText.Text ) );
        m_CommunityMenu.UpdateOwnedLevelList();
    }

    void LevelDownloadFail()
    {
        m_YesNoMenu.Display( AceTranslator.Translate( "Error_Download", LevelNameText.Text ) );
    }

    /// <summary>
    /// The buy and play options are mutually exclusive: exactly one of them is active.
    /// </summary>
    void SetLevelOwned( bool isOwned )
    {
        m_BuyOption.SetActive( !isOwned );
        m_PlayOption.SetActive( isOwned );
        
        if ( isOwned )
        {
        }
    }

    public void SetDetails( CommunityLevel.CommunityLevelData levelData )
    {
        Show();
        CreatorText.Text        = levelData.m_Creator;
        DownloadsText.Text      = levelData.m_TotalDownloads.ToString();
        LevelNameText.Text      = levelData.m_Name;
        ThemeText.Text          = levelData.m_Theme;
        FeaturesText.Text       = LevelEditorFeature.GetFeatureNamesFromFlags( levelData.m_Flags );
        m_LevelId               = levelData.m_Id;
        m_MapUrl                = levelData.m_MapDataUrl;
        m_Price                 = levelData.m_Price;
        CostText.Text           = levelData.m_Price.ToString();
        
        ShowToggles( m_DifficultyToggles, levelData.m_Difficulty );
        ShowToggles( m_RatingToggles, levelData.m_Rating );
        
        // StopCoroutine by name only stops coroutines that were started by name, which is why the
        // thumbnail coroutine below is started with a string.
        StopCoroutine( "DownloadMapThumbnail" );    // the thumbnail of a level shown before comes no more
        StartCoroutine( "DownloadMapThumbnail", levelData.m_MapImageUrl );
        // Ownership depends only on whether the downloader already has a file for this id and map
        // URL.
        bool owned = m_Downloader.IsLevelDownloaded( levelData.m_Id, m_MapUrl );
        SetLevelOwned( owned );

        if ( owned )
        {
            // Points the next game load at the downloaded file, so PlayButtonPressed only has to
            // load the main scene.
            PersistentData.Get().SetLevelToLoadPath( m_Downloader.GetLevelPath( levelData.m_Id, m_MapUrl ), false, true );
            SetNumStarsCollected( PersistentData.Get().GetNumStarsCollectedForLevel( levelData.m_Id, true ) );
        }
    }

    /// <summary>
    /// Hides every star sprite, then shows the first numStars of them. With 5 sprites and 3 stars,
    /// sprites 0 to 2 show; 7 stars is capped at 5; 0 or less shows none.
    /// </summary>
    void SetNumStarsCollected( int numStars )
    {
        for ( int i = 0; i < m_StarsCollected.Length; ++i )
        {
            m_StarsCollected[i].gameObject.SetActive( false );
        }
        
        for ( int i = 0; i < Mathf.Min( m_StarsCollected.Length, numStars ); ++i )
        {
            m_StarsCollected[i].gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Checks the first floor(val) toggles and clears the rest. A rating of 3.7 with 5 toggles
    /// checks 3, a value of 7 checks all 5, and a negative value checks none.
    /// </summary>
    void ShowToggles( ToggleButton[] toggles, float val )
    {
        for ( int i = 0; i < toggles.Length; ++i )
        {
            toggles[i].IsChecked = false;
        }
        
        var numTriggeredToggles = Mathf.FloorToInt( val );
        numTriggeredToggles = Mathf.Min( toggles.Length, numTriggeredToggles );
        
        for ( int i = 0; i < numTriggeredToggles; ++i )
        {
            toggles[i].IsChecked = true;
        }
    }
    
    /// <summary>
    /// Shows the loading icon while the image downloads, then puts the texture on the thumbnail, or
    /// clears it when the download reports an error.
    /// </summary>
    IEnumerator DownloadMapThumbnail( string url )
    {
        m_LoadingIcon.gameObject.SetActive( true );

        WWW download = new WWW( url );
        
        yield return download;
        
        while ( !download.isDone )
        {
            yield return new WaitForEndOfFrame();
        }
        
        // sharedMaterial changes the material asset itself, so every renderer using that material
        // shows this thumbnail.
        m_LevelThumbnail.sharedMaterial.mainTexture = string.IsNullOrEmpty( download.error ) ? download.texture : null;
        m_LoadingIcon.gameObject.SetActive( false );
        download.Dispose();
    }

    /// <summary>
    /// With an ad component present, the player chooses: the first callback watches an ad for the
    /// level, and the second pays m_Price in crystals.
    /// </summary>
    private void BuyButtonPressed()
    {
        if ( m_AdNetwork != null )
        {
            m_YesNoMenu.Display( AceTranslator.Translate( "WatchAdInstead_Confirmation", m_Price ), WatchAdForLevel, BuyLevelWithCrystals );
        }
        else
        {
            SpendCrystalsForLevel( m_Price );
        }
    }

    private void WatchAdForLevel()
    {
        if ( m_AdNetwork != null )
        {
            m_AdNetwork.ShowIntersitial( FinishedWatchingAd );
        }
    }

    /// <summary>
    /// Any result other than Skipped buys the level at price 0. A skipped ad only shows a message
    /// and buys nothing.
    /// </summary>
    private void FinishedWatchingAd( AceAdNetwork.AdResult result )
    {
        if ( result == AceAdNetwork.AdResult.Skipped )
        {
            m_YesNoMenu.Display( AceTranslator.Translate( "WatchAdSkipped" ) );
        }
        else
        {
            SpendCrystalsForLevel( 0 );
        }
    }

    private void BuyLevelWithCrystals()
    {
        SpendCrystalsForLevel( m_Price );
    }

    /// <summary>
    /// The shopper component is looked up on each call and receives the map URL along with the id
    /// and price.
    /// </summary>
    private void SpendCrystalsForLevel( int price )
    {
        if ( m_LevelId > 0 )
        {
            FindObjectOfType< EpicDragonsStoreShopper >().PurchaseLevel( m_LevelId, m_MapUrl, price );
        }
        else
        {
            Debug.LogError( "bad level id:" + m_LevelId );
        }
    }
    
    /// <summary>
    /// Loads the main scene. The play option is only active for owned levels, and for those
    /// SetDetails has already set the level to load.
    /// </summary>
    private void PlayButtonPressed()
    {
        Utils.LoadLevel( Utils.LevelNames.Main );
    }
    
    private void ReportLevel()
    {
        // Starts with an empty reason. The text reaches the dispatcher only through
        // OnReportLevelReasonSubmitted.
        m_InputboxMenu.Display( AceTranslator.Translate("Editor_ReportLevel"), string.Empty, OnReportLevelReasonSubmitted );
    }

    private void OnReportLevelReasonSubmitted( string reason )
    {
        // A level id of 0 or less means no level details were set, so nothing is reported.
        if ( m_LevelId > 0 )
        {
            m_LevelDispatcher.ReportLevel( m_LevelId, reason );
        }
    }
}
