/*
 * Wraps an NGUI UICheckbox with a background, a check mark and a label, exposing checked state,
 * text and sprite names. Disabling tints the background and turns off the checkbox collider so it
 * stops taking clicks.
 */
using UnityEngine;

[RequireComponent (typeof (UICheckbox))]
public class ToggleButton : AceMenuItemSprite
{
	public const string Checked		= "Checked";
	public const string NotChecked	= "Not Checked";
	
	public UICheckbox m_ToggleButton;
	public UISlicedSprite m_Background;
	public UISprite m_CheckMark;
	public UILabel m_Label;
	
	public UICheckbox	Button { get { return m_ToggleButton; } }
	
	/// <summary>
	/// Maps the checked state to the "Checked" or "Not Checked" constant.
	/// </summary>
	public string		StateName { get { return m_ToggleButton.isChecked ? Checked : NotChecked; } }
	
	public bool			IsChecked {	get { return Button.isChecked; } 		set { Button.isChecked = value; } }
	public UISlicedSprite Background			{ get { return m_Background; } }
	public UISprite		CheckMark				{ get { return m_CheckMark; } }
	
	public string Text { get { return m_Label.text; } 			set { m_Label.text = value; } }

	public override void Awake() {
		// Overrides the base Awake and only caches the transform.
		m_Transform = transform;
	}

	public void SetState(int index)
	{
		// Any non-zero index checks the box, e.g. 2 checks it and 0 unchecks it.
		Button.isChecked = index == 0 ? false : true;
	}

	public void SetCheckMarkImage(string imageName)
	{
		m_CheckMark.spriteName = imageName;
	}
	
	public void SetBackgroundImage(string imageName)
	{
		m_Background.spriteName = imageName;
	}

	public override void SetEnabled(bool bEnabled)
	{
		m_Background.color = (bEnabled) ? Color.white : AceMenuItem.DisabledColor;
		
		m_ToggleButton.collider.enabled = bEnabled;
	}
}
