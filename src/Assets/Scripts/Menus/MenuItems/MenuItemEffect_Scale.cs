using UnityEngine;

/// <summary>
/// Scales the item's width and height from their size at the start by a factor.
/// </summary>
public class MenuItemEffect_Scale : AceMenuItemEffect
{
	private float	m_fScale;
	private float	m_fStartWidth;
	private float	m_fStartHeight;
	
	public MenuItemEffect_Scale(AceMenuItemSprite item, float duration, float scale, OnEffectFinished onFinished)
		: base(item, duration, onFinished)
	{
		m_fScale = scale;
	}
	
	protected override void Begin()
	{
		m_fStartWidth = m_Item.Width;
		m_fStartHeight = m_Item.Height;
	}
	
	protected override void Apply(float t)
	{
		float factor = Mathf.Lerp(1.0f, m_fScale, t);
		
		m_Item.SetWidthHeight(m_fStartWidth * factor, m_fStartHeight * factor);
	}
}
