using UnityEngine;

/// <summary>
/// Category, action and button name for an analytics event, set in the inspector. OnClick currently
/// sends nothing.
/// </summary>
public class AceAnalyticsButton : MonoBehaviour {
	public string m_Category = "App_Name";
	public string m_Action = "Button_Click";
	public string m_ButtonName =string.Empty;

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick() {
	}
}
