/*
 * Asks for confirmation, then leaves the tutorial through the main menu action.
 */
using UnityEngine;

public class TutorialSkipMenu : AceMenu
{
	public YesNoMenu m_YesNoMenu;
	
	public void SkipConfirmation()
	{
		m_YesNoMenu.Display(AceTranslator.Translate("SkipTutorial_Confirmation"), SkipTutorial);
	}
	
	void SkipTutorial()
	{
		MainMenuPressed();
	}
}
