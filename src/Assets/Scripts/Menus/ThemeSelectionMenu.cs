/*
 * Each theme handler opens level selection for that theme with the matching theme image, then
 * moves the menu camera there; closing this menu shows the main menu again.
 */
using UnityEngine;

public class ThemeSelectionMenu : AceMenu
{
	public MainMenu 			m_MainMenu;
	public LevelSelectionMenu 	m_LevelSelectionMenu;
	public UISlicedSprite[]		m_ThemeImages;
	public MenuCamera 			m_MenuCamera;

	void OnSelectedHighlands()
	{
		OnSelectedTheme(EpicDragonsStoreProductStock.Themes.highlands);
	}
	
	void OnSelectedSnow()
	{
		OnSelectedTheme(EpicDragonsStoreProductStock.Themes.snow);
	}
	
	void OnSelectedDesert()
	{
		OnSelectedTheme(EpicDragonsStoreProductStock.Themes.desert);
	}

	void OnSelectedTheme(EpicDragonsStoreProductStock.Themes theme)
	{
		// m_ThemeImages is indexed by the enum's integer value, so its order must follow Themes.
		m_LevelSelectionMenu.ShowLevels(theme, m_ThemeImages[(int)theme].spriteName);
		m_MenuCamera.MoveToLevelSelect();
	}

	public override void CloseMenu()
	{
		base.CloseMenu();
		m_MainMenu.Show();
	}
}
