using UnityEngine;

/// <summary>
/// Moves the item in a straight line to a position (world, or local to its parent).
/// </summary>
public class MenuItemEffect_Move : AceMenuItemEffect
{
	private Vector3	m_StartPosition;
	private Vector3	m_TargetPosition;
	private bool	m_bLocalSpace;
	
	public MenuItemEffect_Move(AceMenuItemSprite item, float duration, Vector3 targetPosition, bool bLocalSpace, OnEffectFinished onFinished)
		: base(item, duration, onFinished)
	{
		m_TargetPosition = targetPosition;
		m_bLocalSpace = bLocalSpace;
	}
	
	protected override void Begin()
	{
		m_StartPosition = m_bLocalSpace ? m_Item.transform.localPosition : m_Item.GetPosition();
	}
	
	protected override void Apply(float t)
	{
		Vector3 position = Vector3.Lerp(m_StartPosition, m_TargetPosition, t);
		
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
