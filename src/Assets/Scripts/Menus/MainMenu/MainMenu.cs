using UnityEngine;

/// <summary>
/// The main menu screen. Play leads to the theme (world) selection and from there to the levels; the
/// community levels, options, credits, crystal store, user stats and debug menus open over it; the level
/// editor is a scene of its own.
/// </summary>
public class MainMenu : AceMenu
{
    public ThemeSelectionMenu   m_ThemeSelectionMenu;
    public OptionsMenu          m_OptionsMenu;
    public CreditsMenu          m_CreditsMenu;
    public CrystalMenu          m_CrystalMenu;
    public CommunityMenu        m_CommunityMenu;
    public UserStatsMenu        m_UserStatsMenu;
    public DebugMenu            m_DebugMenu;
    public MenuCamera           m_MenuCamera;

    public override void Show()
    {
        base.Show();

        if (m_MenuCamera != null)
        {
            m_MenuCamera.MoveToMain();
        }
    }

    public override void Update()
    {
        // the first screen: the back key doesn't close it
    }

    private void PlayButtonPressed()
    {
        Hide();
        m_ThemeSelectionMenu.Show();

        if (m_MenuCamera != null)
        {
            m_MenuCamera.MoveToWorldSelect();
        }
    }

    private void CommunityButtonPressed()
    {
        m_CommunityMenu.Show();

        if (m_MenuCamera != null)
        {
            m_MenuCamera.MoveToCommunity();
        }
    }

    private void LevelEditorButtonPressed()
    {
        Utils.LoadLevel(Utils.LevelNames.LevelEditor);
    }

    private void OptionsButtonPressed()
    {
        m_OptionsMenu.Show();
    }

    private void CreditsButtonPressed()
    {
        m_CreditsMenu.Show();
    }

    private void CrystalsButtonPressed()
    {
        m_CrystalMenu.Show();
    }

    private void UserStatsButtonPressed()
    {
        m_UserStatsMenu.Show();
    }

    private void DebugButtonPressed()
    {
        m_DebugMenu.Show();
    }
}
