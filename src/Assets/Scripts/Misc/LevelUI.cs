/*
 * Drives one level tile on the level-select screen. It keeps a 0-based level id, labels the play
 * button with that id plus one, and forwards play presses to the selection menu with the id. It
 * fills the star toggles up to the number earned and swaps between the play button with stars and
 * a lock icon.
 */
using UnityEngine;

public class LevelUI : MonoBehaviour {
	
	public LevelSelectionMenu	m_LevelSelectionMenu;
	public MenuItemButton		m_PlayButtons;
	public UISlicedSprite		m_LockIcon;
	public ToggleButton[]		m_StarsEarned;
	
	private int					m_LevelId;
	
	public void PlayButtonPressed()
	{ 
		m_LevelSelectionMenu.PlayLevel(m_LevelId);
	}
	
	/// <summary>
	/// Sets the level #
	/// </summary>
	/// <param name="levelId">Starting at 0</param>
	public void SetLevelId(int levelId)
	{
		m_LevelId = levelId;
		
		// The label is 1-based, so level id 0 shows "1".
		m_PlayButtons.ButtonText = (levelId+1).ToString();
	}
	
	public void SetNumStarsEarned(int numStars)
	{
		// The count is capped at the number of star toggles. With 3 toggles and numStars 2,
		// indices 0 and 1 are checked and 2 is cleared. With numStars 5, all three are checked.
		numStars = Mathf.Min(numStars, m_StarsEarned.Length);
		
		for (int i=0; i<numStars; ++i)
		{
			m_StarsEarned[i].IsChecked = true;
		}
		
		for (int i=numStars; i<m_StarsEarned.Length; ++i)
		{
			m_StarsEarned[i].IsChecked = false;
		}
	}
	
	public void SetUnlocked(bool isUnlocked)
	{
		// When unlocked, the play button and stars are shown and the lock icon is hidden. When
		// locked, the reverse applies.
		if (isUnlocked)
		{
			m_PlayButtons.Show();
			HideStars(false);
			m_LockIcon.gameObject.SetActive(false);
		}
		else
		{
			m_PlayButtons.Hide();
			HideStars(true);
			m_LockIcon.gameObject.SetActive(true);
		}
	}

	private void HideStars(bool hide)
	{
		for (int i=0; i<m_StarsEarned.Length; ++i)
		{
			m_StarsEarned[i].Hide(hide);	
		}
	}
}
