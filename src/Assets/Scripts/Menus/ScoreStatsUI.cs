/*
 * Holds one results row, a description label and a value label, filled after cloning.
 */
using UnityEngine;

public class ScoreStatsUI : MonoBehaviour {
	
	public AceMenuItemText m_Description;
	
	public AceMenuItemText m_Value;

	void Start () {
	
	}
	
	public void SetDescriptionText(string text) {
		m_Description.Text = text;
	}
	
	public void SetValueText(string val) {
		m_Value.Text = val;
	}
}
