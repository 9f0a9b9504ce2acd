using UnityEngine;

/// <summary>
/// Moves the item to a position along an arc that rises the given height above the straight line.
/// </summary>
public class MenuItemEffect_Curve : MenuItemEffect_Move
{
	private float	m_fCurveHeight;
	
	public MenuItemEffect_Curve(AceMenuItemSprite item, float duration, Vector3 endPosition, float curveHeight, bool bLocalSpace, OnEffectFinished onFinished)
		: base(item, duration, endPosition, bLocalSpace, onFinished)
	{
		m_fCurveHeight = curveHeight;
	}
	
	protected override Vector3 GetPosition(float t)
	{
		Vector3 position = base.GetPosition(t);
		
		// parabola: 0 at both ends, the full height half way
		position.y += m_fCurveHeight * 4.0f * t * (1.0f - t);
		
		return position;
	}
}
