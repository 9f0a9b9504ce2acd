/*
 * A menu with one start button and one text item, whose start handler sends StartGame to m_World.
 */
using UnityEngine;

public class StartGameMenu : AceMenu
{
	enum Buttons
	{
		StartButton
	}

	enum Text
	{
		StartText
	}

	public MenuItemButton StartButton { get { return m_Buttons[(int)Buttons.StartButton]; } }
	public AceMenuItemText StartText { get { return m_TextItems[(int)Text.StartText]; } }
	
	void StartGameButtonPressed()
	{
		m_World.SendMessage("StartGame");
	}
}
