/*
 * Registers the scene's main, options and credits menus with the menu manager at start, after base
 * setup and after the sound volumes are initialised. The main menu is added with true and the
 * other two with false.
 */
using UnityEngine;
using System.Xml.Serialization;


/// <summary>
/// Handles the functionality (ie transitions, menu items etc) of the main menu. 
/// </summary>
public class MainMenuController : AceMenuController
{
	public MainMenu 	m_MainMenu;
	public OptionsMenu	m_OptionsMenu;
	public CreditsMenu	m_CreditsMenu;


	protected override void Start ()
	{
		base.Start();
		AceSound.InitVolumes();
		
		// A missing reference only logs an error and skips that menu, and the remaining menus are
		// still registered.
		if (m_MainMenu != null)
		{
			m_MenuManager.AddMenu(m_MainMenu, true);
		}
		else
		{
			Debug.LogError("There is no mainmenu object in the scene");
		}
		
		if (m_OptionsMenu != null)
		{
			m_MenuManager.AddMenu(m_OptionsMenu, false);
		}
		else
		{
			Debug.LogError("There is no m_OptionsMenu object in the scene");
		}
		
		if (m_CreditsMenu != null)
		{
			m_MenuManager.AddMenu(m_CreditsMenu, false);
		}
		else
		{
			Debug.LogError("There is no m_CreditsMenu object in the scene");
		}
	}
}
