/*
 * A menu whose four handlers each scroll the assigned RTS camera one step in a single direction
 * through ScrollDirectionFlags.
 */
using UnityEngine;

public class PanMenu : AceMenu 
{
	public AceRTSCamera	m_Camera;
	
	void PanDown()
	{
		m_Camera.Scroll(AceRTSCamera.ScrollDirectionFlags.Down);
	}
	
	void PanUp()
	{
		m_Camera.Scroll(AceRTSCamera.ScrollDirectionFlags.Up);
	}
	
	void PanLeft()
	{	
		m_Camera.Scroll(AceRTSCamera.ScrollDirectionFlags.Left);
	}
	
	void PanRight()
	{
		m_Camera.Scroll(AceRTSCamera.ScrollDirectionFlags.Right);
	}
}
