/*
 * A menu button that wraps an NGUI button, a sliced background sprite and a label. Enabling goes
 * through the UIButton, and showing or hiding toggles the whole GameObject. Resizing scales the
 * background and then copies that scale into the BoxCollider, so the clickable area follows the
 * visible size.
 */
using UnityEngine;

public class MenuItemButton : AceMenuItemSprite 
{
	public int						m_IntData;
	public bool 		 			m_StartDisabled;
	public UIButton					m_Button;
	public UISlicedSprite			m_Background;
	public UILabel 					m_Label;
	
	public bool						m_bIsSelectionButton;
	
	protected Collider				m_Collider;
	
	public UISprite BackgroundImage
	{
		get {return m_Background;}
	}
	
	//For Button Data
	public string ButtonText 
	{
		get 
		{
			return m_Label.text;
		}
		set 
		{
			m_Label.text = value;
		}
	}
	
	public override bool Interactable 
	{
		get 
		{
			return m_bInteractable;
		}
		set 
		{
			m_bInteractable = value;
		}
	}
	
	/// <summary>
	/// The `as` cast yields null when the attached collider is not a BoxCollider.
	/// </summary>
	protected BoxCollider Collider
	{
		get {return collider as BoxCollider;}
	}


	/// <summary>
	/// Does not call base.Awake. It caches the transform, then applies the inspector flags: disable
	/// first, then hide if the item should not be shown by default.
	/// </summary>
	public override void Awake ()
	{
		m_Transform = transform;
		
		if (m_StartDisabled) 
		{
			SetEnabled(false);
		}
		
		if (!m_bShowByDefault)
		{
			Hide();
		}
	}
	
	public override void SetEnabled (bool bEnabled)
	{	
		// When no UIButton is assigned, this does nothing.
		if( m_Button != null )
		{
			m_Button.isEnabled = bEnabled;
		}
	}
	
	public override void SetSpriteImage(string imageName)
	{
		m_Background.spriteName = imageName;
	}
	
	public override void Hide ()
	{
		gameObject.SetActive(false);
	}
	
	public override void Show ()
	{
		gameObject.SetActive(true);
	}
	
	public override void SetWidthHeight (float width, float height)
	{
		Vector3 backgroundScale = Vector3.one;
		
		// Starts from the current scale so that z is kept. For example, SetWidthHeight(200, 40) on
		// scale (10, 10, 1) gives (200, 40, 1), and the collider size becomes the same vector.
		backgroundScale = m_Background.transform.localScale;
		backgroundScale.x = width;
		backgroundScale.y = height;
		
		m_Background.transform.localScale = backgroundScale;
		
		Collider.size = m_Background.transform.localScale;		
	}
	
	public override void SetWidthHeight (Vector2 widthHeight)
	{
		SetWidthHeight(widthHeight.x, widthHeight.y);
	}
}
