/*
 * Sits on each debug toggle row and forwards the toggle state, along with this row, to
 * m_DebugMenu.ToggleClicked, which reads the row's flag type and value.
 */
using UnityEngine;

public class DebugToggle : MonoBehaviour
{
    public ToggleButton m_Toggle;
    public DebugMenu.FlagType m_FlagType;
	public DebugMenu m_DebugMenu = null;	
	public int m_Val = 0;
	
	private void Toggled(bool on)
	{
		m_DebugMenu.ToggleClicked(this, on);
	}
}
