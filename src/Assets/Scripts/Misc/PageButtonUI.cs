/*
 * A numbered page toggle that stores a 0-based page index and labels the toggle with that index
 * plus one, so page 0 shows "1".
 */
using UnityEngine;

public class PageButtonUI : MonoBehaviour {
	
	public int 				m_PageIndex;
	public ToggleButton		m_ToggleButton;
	
	public void SetPage(int page)
	{
		m_PageIndex = page;
		
		m_ToggleButton.Text = (page+1).ToString();
	}
	
	public void SetEnabled(bool enabled)
	{
		m_ToggleButton.SetEnabled(enabled);	
	}

}
