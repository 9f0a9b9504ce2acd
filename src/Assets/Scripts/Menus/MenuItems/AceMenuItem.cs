using UnityEngine;

/// <summary>
/// Base of every widget that a menu is built from (buttons, texts, sprites, toggles, sliders, input boxes).
/// Hiding an item switches its object off.
/// </summary>
public class AceMenuItem : MonoBehaviour
{
	public static Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	
	public bool					m_bShowByDefault = true;
	
	[HideInInspector]
	public Transform			m_Transform;
	
	protected bool				m_bInteractable = true;
	
	public virtual bool Interactable
	{
		get { return m_bInteractable; }
		set { m_bInteractable = value; }
	}
	
	public virtual void Awake()
	{
		m_Transform = transform;
		
		if (!m_bShowByDefault)
		{
			Hide();
		}
	}
	
	public virtual void Start()
	{
		if (m_Transform == null)
		{
			m_Transform = transform;
		}
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}
	
	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public virtual void Hide(bool hide)
	{
		if (hide)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}
	
	/// <summary>
	/// A disabled item can't be pressed.
	/// </summary>
	public virtual void SetEnabled(bool bEnabled)
	{
		Collider itemCollider = collider;
		
		if (itemCollider != null)
		{
			itemCollider.enabled = bEnabled;
		}
		
		m_bInteractable = bEnabled;
	}
	
	public virtual void SetWidthHeight(float width, float height)
	{
		Vector3 scale = transform.localScale;
		scale.x = width;
		scale.y = height;
		transform.localScale = scale;
	}
	
	public virtual void SetWidthHeight(Vector2 widthHeight)
	{
		SetWidthHeight(widthHeight.x, widthHeight.y);
	}
	
	public virtual Vector2 GetDimensions()
	{
		return transform.localScale;
	}
	
	public virtual Vector3 GetPosition()
	{
		return transform.position;
	}
	
	public virtual void SetPosition(Vector3 position)
	{
		transform.position = position;
	}
}
