/*
 * A pause menu that freezes the game by setting Time.timeScale to 0 on Show and restores the saved
 * scale on Hide. While it is up, it hides the start-game button and text and re-shows them on Hide
 * if the start-game menu is active. Leaving for the main menu or restarting hides the in-game and
 * start-game menus, forces the time scale back to 1, and asks the world object to reset its
 * crystal amount before loading.
 */
using UnityEngine;

/// <summary>
/// Pause menu.
/// </summary>
public class PauseMenu : AceMenu 
{
    private enum Buttons
    {
        Resume, 
        Options,
        MainMenu,
    }
	
	public InGameUIMenu m_InGameMenu;
	public OptionsMenu 	m_OptionsMenu;
	
	public StartGameMenu m_StartGameMenu;
	/// <summary>
	/// Holds the time scale that was in effect when the menu was last shown. Hide restores this
	/// value.
	/// </summary>
	private float m_OriginalTimeScale;
	
	private void OnResumeButtonPressed()
	{
		Hide();
	}
	
	private void OnOptionsMenuPressed()
	{
		//open up the options menu
		Hide();
		m_OptionsMenu.Show();
		
		// Hide has just re-shown the start button and text, so they are hidden again while the
		// options menu is open.
		if(m_StartGameMenu.gameObject.activeSelf)
		{
			m_StartGameMenu.StartButton.Hide();
			m_StartGameMenu.StartText.Hide();	
		}
	}
	  
	private void OnMainMenuButtonPressed()
	{
		Hide();
		m_InGameMenu.Hide();
		m_StartGameMenu.Hide();
		// Time.timeScale is global and survives a scene load, so it must be reset here or the next
		// scene would start frozen.
		Time.timeScale = 1.0f;
		
		// SendMessage calls ResetToOriginalCrystalAmount on the components of m_World.
		m_World.SendMessage("ResetToOriginalCrystalAmount");
		Utils.LoadLevel(Utils.LevelNames.MainMenu);
	}
	
	private void OnRestartPressed()
	{
		Hide();
		m_InGameMenu.Hide();
		m_StartGameMenu.Hide();
		Time.timeScale = 1.0f;	
		
		m_World.SendMessage("ResetToOriginalCrystalAmount");
		Utils.ReLoadLevel();
	}
	
	public override void Show ()
	{
		base.Show ();	

		//Store the original time scale
		m_OriginalTimeScale = Time.timeScale;
		
		if(m_StartGameMenu.gameObject.activeSelf)
		{
			m_StartGameMenu.StartButton.Hide();
			m_StartGameMenu.StartText.Hide();	
		}
		
		Time.timeScale = 0.0f;
	}
	
	public override void Hide ()
	{
		base.Hide ();
		
		Time.timeScale = m_OriginalTimeScale;
		
		if(m_StartGameMenu.gameObject.activeSelf)
		{
			m_StartGameMenu.StartButton.Show();
			m_StartGameMenu.StartText.Show();
		}
	}
	
}
