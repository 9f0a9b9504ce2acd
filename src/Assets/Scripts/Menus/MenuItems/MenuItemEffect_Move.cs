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
	
	/// <summary>
	/// Where the item is at the effect's progress t.
	/// </summary>
	protected virtual Vector3 GetPosition(float t)
	{
		return Vector3.Lerp(m_StartPosition, m_TargetPosition, t);
	}
	
	protected override void Apply(float t)
	{
		Vector3 position = GetPosition(t);
		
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
