using UnityEngine;

/// <summary>
/// Makes the item bounce: it grows by a fraction of its size and shrinks back, a number of times.
/// </summary>
public class MenuItemEffect_GrowShrink : AceMenuItemEffect
{
	private float	m_fGrowAmount;
	private float	m_fNumBounces;
	private bool	m_bRestoreSize;
	private float	m_fStartWidth;
	private float	m_fStartHeight;
	
	public MenuItemEffect_GrowShrink(AceMenuItemSprite item, float duration, float growAmount, float numBounces, bool bRestoreSize, OnEffectFinished onFinished)
		: base(item, duration, onFinished)
	{
		m_fGrowAmount = growAmount;
		m_fNumBounces = numBounces;
		m_bRestoreSize = bRestoreSize;
	}
	
	protected override void Begin()
	{
		m_fStartWidth = m_Item.Width;
		m_fStartHeight = m_Item.Height;
	}
	
	protected override void Apply(float t)
	{
		float factor = 1.0f + m_fGrowAmount * Mathf.Abs(Mathf.Sin(Mathf.PI * m_fNumBounces * t));
		
		m_Item.SetWidthHeight(m_fStartWidth * factor, m_fStartHeight * factor);
	}
	
	protected override void End()
	{
		if (m_bRestoreSize)
		{
			m_Item.SetWidthHeight(m_fStartWidth, m_fStartHeight);
		}
	}
}
