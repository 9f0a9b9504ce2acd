using UnityEngine;

/// <summary>
/// A menu item whose front sprite fills up (from the bottom) over its background, with a label: the
/// in-game ability timers. While it fills over time it can't be pressed.
/// </summary>
public class AceMenuItemFilledSprite : AceMenuItem
{
	public UISprite			m_Background;
	public UISprite			m_FilledSprite;
	public UILabel			m_Label;
	
	private float			m_fFillAmount = 1.0f;
	private float			m_fTargetFillAmount = 1.0f;
	private float			m_fFillSpeed = 0.0f;
	private bool			m_bFilling = false;
	private bool			m_bCollisionEnabled = true;
	private bool			m_bVisible = true;
	private Vector3			m_FullScale = Vector3.one;
	private Collider		m_Collider;
	
	public string Text
	{
		get { return m_Label.text; }
		set { m_Label.text = value; }
	}
	
	public override void Awake()
	{
		if (m_FilledSprite != null)
		{
			m_FullScale = m_FilledSprite.transform.localScale;
		}
		
		m_Collider = GetComponentInChildren<Collider>();
		
		base.Awake();
	}
	
	public override void Update()
	{
		base.Update();
		
		if (m_bFilling)
		{
			float step = m_fFillSpeed * Time.deltaTime;
			
			if (Mathf.Abs(m_fTargetFillAmount - m_fFillAmount) <= step)
			{
				m_fFillAmount = m_fTargetFillAmount;
			}
			else
			{
				m_fFillAmount += (m_fTargetFillAmount > m_fFillAmount) ? step : -step;
			}
			
			ShowFillAmount();
			
			if (m_fFillAmount == m_fTargetFillAmount)
			{
				m_bFilling = false;
				UpdateCollision();
			}
		}
	}
	
	public void SetBackgroundImage(string imageName)
	{
		m_Background.spriteName = imageName;
	}
	
	public void SetFilleSpriteImage(string imageName)
	{
		m_FilledSprite.spriteName = imageName;
	}
	
	/// <summary>
	/// Whether the item can be pressed.
	/// </summary>
	public void SetCollisionEnabled(bool enabled)
	{
		m_bCollisionEnabled = enabled;
		UpdateCollision();
	}
	
	/// <summary>
	/// Sets how full the item is at once (0 to 1).
	/// </summary>
	public void SetFillAmount(float amount)
	{
		m_bFilling = false;
		m_fFillAmount = Mathf.Clamp01(amount);
		ShowFillAmount();
		UpdateCollision();
	}
	
	/// <summary>
	/// Fills (or empties) the item to the amount over the given seconds (game time).
	/// </summary>
	public void FillToAmount(float amount, float seconds)
	{
		m_fTargetFillAmount = Mathf.Clamp01(amount);
		
		if (seconds <= 0.0f)
		{
			SetFillAmount(m_fTargetFillAmount);
			return;
		}
		
		m_fFillSpeed = Mathf.Abs(m_fTargetFillAmount - m_fFillAmount) / seconds;
		m_bFilling = true;
		UpdateCollision();
	}
	
	/// <summary>
	/// Shows or hides the item's sprites and label; a hidden item can't be pressed. Its filling goes on.
	/// </summary>
	public void SetVisible(bool visible)
	{
		m_bVisible = visible;
		
		if (m_Background != null)
		{
			m_Background.enabled = visible;
		}
		
		if (m_FilledSprite != null)
		{
			m_FilledSprite.enabled = visible;
		}
		
		if (m_Label != null)
		{
			m_Label.enabled = visible;
		}
		
		UpdateCollision();
	}
	
	private void ShowFillAmount()
	{
		if (m_FilledSprite != null)
		{
			Vector3 scale = m_FullScale;
			scale.y = m_FullScale.y * m_fFillAmount;
			m_FilledSprite.transform.localScale = scale;
		}
	}
	
	private bool CanBePressed
	{
		get { return m_bCollisionEnabled && m_bVisible && !m_bFilling; }
	}
	
	private void UpdateCollision()
	{
		if (m_Collider != null)
		{
			m_Collider.enabled = CanBePressed;
		}
	}
	
	// the menu enables the button (the same collider) as a whole: while the item can't be pressed it stays off
	private void LateUpdate()
	{
		if (m_Collider != null && !CanBePressed)
		{
			m_Collider.enabled = false;
		}
	}
}
