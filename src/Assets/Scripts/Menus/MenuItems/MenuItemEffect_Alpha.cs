using UnityEngine;

/// <summary>
/// Fades the item's sprite to an alpha.
/// </summary>
public class MenuItemEffect_Alpha : AceMenuItemEffect
{
	private float	m_fTargetAlpha;
	private float	m_fStartAlpha;
	
	public MenuItemEffect_Alpha(AceMenuItemSprite item, float duration, OnEffectFinished onFinished, float targetAlpha)
		: base(item, duration, onFinished)
	{
		m_fTargetAlpha = targetAlpha;
	}
	
	protected override void Begin()
	{
		m_fStartAlpha = m_Item.Alpha;
	}
	
	protected override void Apply(float t)
	{
		m_Item.Alpha = Mathf.Lerp(m_fStartAlpha, m_fTargetAlpha, t);
	}
}
