using UnityEngine;

/// <summary>
/// An effect that changes a sprite item over a number of seconds (after an optional delay), one step each
/// frame that the item updates, then calls back. Added with AceMenuItemSprite.AddEffect.
/// </summary>
public abstract class AceMenuItemEffect
{
	public delegate void OnEffectFinished(AceMenuItem effectItem, AceMenuItemEffect effect);
	
	protected AceMenuItemSprite	m_Item;
	protected float				m_fDuration;
	protected float				m_fTimePassed = 0.0f;
	protected float				m_fDelayTime = 0.0f;
	
	private bool				m_bStarted = false;
	private OnEffectFinished	m_OnFinished;
	
	public AceMenuItemEffect(AceMenuItemSprite item, float duration, OnEffectFinished onFinished)
	{
		m_Item = item;
		m_fDuration = duration;
		m_OnFinished = onFinished;
	}
	
	/// <summary>
	/// Seconds to wait before the effect starts.
	/// </summary>
	public void SetDelayTime(float seconds)
	{
		m_fDelayTime = seconds;
	}
	
	/// <summary>
	/// Moves the effect on by the time passed; true once it has reached its end.
	/// </summary>
	public bool UpdateEffect(float deltaTime)
	{
		if (m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= deltaTime;
			
			if (m_fDelayTime > 0.0f)
			{
				return false;
			}
			
			deltaTime = -m_fDelayTime;
			m_fDelayTime = 0.0f;
		}
		
		if (!m_bStarted)
		{
			m_bStarted = true;
			Begin();
		}
		
		m_fTimePassed += deltaTime;
		
		float t = (m_fDuration > 0.0f) ? Mathf.Clamp01(m_fTimePassed / m_fDuration) : 1.0f;
		
		Apply(t);
		
		return t >= 1.0f;
	}
	
	/// <summary>
	/// Called by the item when the effect has ended.
	/// </summary>
	public void Finish()
	{
		End();
		
		if (m_OnFinished != null)
		{
			m_OnFinished(m_Item, this);
		}
	}
	
	/// <summary>
	/// Takes the item's starting values, when the effect starts.
	/// </summary>
	protected virtual void Begin()
	{
	}
	
	/// <summary>
	/// Sets the item for the effect's progress t, from 0 to 1.
	/// </summary>
	protected abstract void Apply(float t);
	
	protected virtual void End()
	{
	}
}
