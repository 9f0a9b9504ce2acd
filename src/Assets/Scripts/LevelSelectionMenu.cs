/*
 * Fills a fixed row of level slots for one theme from the level cache and the player's progress,
 * and starts the chosen level. Theme t owns cache ids from t times the slot count upward, and
 * slots past the end of the cache are hidden.
 */
using UnityEngine;

public class LevelSelectionMenu : AceMenu
{
    private enum Text
    {
        StarsEarned
    }
    
    public LevelCache m_LevelCache;
    public ThemeSelectionMenu m_ThemeSelectionMenu;
    
    public UISlicedSprite m_Theme;
    public LevelUI[] m_Levels;
    
    private AceMenuItemText StarsEarned { get { return m_TextItems[(int)Text.StarsEarned]; } }
    
    public void ShowLevels( EpicDragonsStoreProductStock.Themes theme, string themeSpriteName )
    {
        Show();
        m_Theme.spriteName = themeSpriteName;
        
        var persistentData = PersistentData.Get();
        int levelId = 0;
        
        int totalStarsEarned    = 0;
        // With 10 slots, 25 cached levels and theme 2, this gives min(10, 25 - 20) = 5. Slots 0 to
        // 4 show ids 20 to 24, and slots 5 to 9 are hidden.
        int maxLevelsForTheme   = Mathf.Min( m_Levels.Length, m_LevelCache.NumLevels - (int)theme * m_Levels.Length );
        
        for ( int i = 0; i < maxLevelsForTheme; ++i )
        {
            levelId = (int)theme * m_Levels.Length + i;
            m_Levels[i].gameObject.SetActive( true );
            m_Levels[i].SetLevelId( levelId );
            LevelMetaData metaData  = persistentData.GetMetaData( levelId, false );
            
            // A level is unlocked when the theme's highest unlocked index is at least the level's
            // index within its world, levelId % LevelsPerWorld.
            m_Levels[i].SetUnlocked( persistentData.GetHighestUnlockedLevelByWorld( theme.ToString() ) >= ( levelId % GameDefines.LevelsPerWorld ) );
            m_Levels[i].SetNumStarsEarned( metaData.StarsCollected );
            totalStarsEarned        += metaData.StarsCollected;
        }
        
        for ( int i = 0 ; i < m_Levels.Length - maxLevelsForTheme; ++i )
        {
            m_Levels[i + maxLevelsForTheme].gameObject.SetActive( false );
        }
        
        // Shows the stars earned against the most stars possible for the levels shown.
        StarsEarned.Text = totalStarsEarned + " / " +  ( maxLevelsForTheme * GameDefines.NumStarsPerLevel );
    }
    
    public override void CloseMenu()
    {
        base.CloseMenu();
        // Closing this menu returns to the theme selection menu.
        m_ThemeSelectionMenu.Show();
    }

    public void PlayLevel( int levelId )
    {
        TextAsset level = m_LevelCache.GetLevel( levelId );
        
        // An id missing from the cache leaves the scene unchanged.
        if ( level != null )
        {
            PersistentData.Get().SetLevelToLoad( level, levelId );
            // The tutorial runs only for level 0, while the tutorial-finished preference is still
            // 0 or unset.
            PersistentData.Get().IsTutorial = levelId == 0 && PlayerPrefs.GetInt( GameDefines.TutorialFinishedKey, 0 ) == 0;
            Utils.LoadLevel( Utils.LevelNames.Main );
        }
    }
}
