using UnityEngine;

/// <summary>
/// Moves the item to a position along an arc that rises the given height above the straight line.
/// </summary>
public class MenuItemEffect_Curve : AceMenuItemEffect
{
	private Vector3	m_StartPosition;
	private Vector3	m_EndPosition;
	private float	m_fCurveHeight;
	private bool	m_bLocalSpace;
	
	public MenuItemEffect_Curve(AceMenuItemSprite item, float duration, Vector3 endPosition, float curveHeight, bool bLocalSpace, OnEffectFinished onFinished)
		: base(item, duration, onFinished)
	{
		m_EndPosition = endPosition;
		m_fCurveHeight = curveHeight;
		m_bLocalSpace = bLocalSpace;
	}
	
	protected override void Begin()
	{
		m_StartPosition = m_bLocalSpace ? m_Item.transform.localPosition : m_Item.GetPosition();
	}
	
	protected override void Apply(float t)
	{
		Vector3 position = Vector3.Lerp(m_StartPosition, m_EndPosition, t);
		
		// parabola: 0 at both ends, the full height half way
		position.y += m_fCurveHeight * 4.0f * t * (1.0f - t);
		
		if (m_bLocalSpace)
		{
			m_Item.transform.localPosition = position;
		}
		else
		{
			m_Item.SetPosition(position);
		}
	}
}
