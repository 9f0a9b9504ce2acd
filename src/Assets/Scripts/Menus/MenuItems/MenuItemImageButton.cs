/*
 * An image-button variant of MenuItemButton. It keeps its BoxCollider matched to the background
 * scale every frame and disables input by switching the collider off and tinting the background.
 * It also gives the UIImageButton a single sprite for the normal, hover and pressed states.
 */
using UnityEngine;


public class MenuItemImageButton : MenuItemButton 
{
	public enum ButtonState
	{
		Up,
		Pressed,
		Selected,
		RollOver,
	}
	
	public UIImageButton m_ImageButton;
	
	public UIImageButton ImageButton
	{
		get { return m_ImageButton;}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		// Re-syncing every frame picks up background scale changes made anywhere, not only through
		// SetWidthHeight.
		if (BackgroundImage != null && Collider != null)
		{
			Collider.size = BackgroundImage.transform.localScale;
		}
	}
	
	public override void SetEnabled (bool bEnabled)
	{
		// Unlike the base class, the UIButton is not touched here. Clicks stop because the
		// collider is off, and the grey tint is only visual.
		collider.enabled = bEnabled;
        m_Background.color = bEnabled ? Color.white : DisabledColor;
	}
	
	public override void SetSpriteImage (string imageName)
	{
		base.SetSpriteImage(imageName);
		
		// Using the same image for all three states keeps the button from changing appearance on
		// hover or press.
		ImageButton.hoverSprite = imageName;
		ImageButton.normalSprite = imageName;
		ImageButton.pressedSprite = imageName;
	}
	
	public override Vector2 GetDimensions ()
	{
		// The Vector3 scale converts to Vector2, so only x and y are returned.
		return ImageButton.transform.localScale;
	}
	
	public override void SetWidthHeight (float width, float height)
	{
		base.SetWidthHeight(width, height);
		
		Vector3 backgroundScale = Vector3.one;
		
		backgroundScale = BackgroundImage.transform.localScale;
		backgroundScale.x = width;
		backgroundScale.y = height;
		
		BackgroundImage.transform.localScale = backgroundScale;
		
		Collider.size = BackgroundImage.transform.localScale;	
	}
}
