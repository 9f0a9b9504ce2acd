using UnityEngine;

/// <summary>
/// A confirmation popup with either one Ok button or Yes and No buttons. Display sets the text,
/// stores the callbacks and shows the matching buttons. A press hides the panel and then runs its
/// callback once.
/// </summary>
public class YesNoMenu : AceMenu 
{
	/// <summary>
	/// The order must match m_Buttons. MainText is always the first text item.
	/// </summary>
	private enum Buttons
	{
		Yes,
		No,
		Ok,
	}

	private MenuItemButton YesButton
	{
		get{ return m_Buttons[(int)Buttons.Yes]; }
	}
	private MenuItemButton NoButton
	{
		get{ return m_Buttons[(int)Buttons.No]; }
	}
	private MenuItemButton OkButton
	{
		get{ return m_Buttons[(int)Buttons.Ok]; }
	}
	private AceMenuItemText MainText
	{
		get{ return m_TextItems[0]; }
	}

	public UIPanel m_MainPanel;

	public delegate void OnButtonPressed();
	private OnButtonPressed m_YesCallback;
	private OnButtonPressed m_NoCallback;

	public void Display( string text )
	{
		Hide( false );
		SetText( text );
		SetCallback( null, null );
		UseOkButton();
	}
	/// <summary>
	/// The yes callback is stored even though only the Ok button is shown.
	/// </summary>
	public void Display( string text, OnButtonPressed yesCB )
	{
		Hide( false );
		SetText( text );
		SetCallback( yesCB, null );
		UseOkButton();
	}
	public void Display( string text, OnButtonPressed yesCB, OnButtonPressed noCB )
	{
		Hide( false );
		SetText( text );
		SetCallback( yesCB, noCB );
		UseYesNoButtons();
	}
	
	public void SetText( string text )
	{
		MainText.Text = text;
	}
	public void SetButtonLabels( string yesButtonText, string noButtonText )
	{
		YesButton.ButtonText = yesButtonText;
		NoButton.ButtonText = noButtonText;
	}
	
	public void SetCallback( OnButtonPressed yesCB )
	{
		m_YesCallback = yesCB;
	}
	public void SetCallback( OnButtonPressed yesCB, OnButtonPressed noCB )
	{
		m_YesCallback = yesCB;
		m_NoCallback = noCB;
	}
	
	/// <summary>
	/// The callback is cleared before it runs, so a callback that calls Display with a new callback
	/// keeps that new one. Only the yes callback is cleared here.
	/// </summary>
	void OnYesPressed()
	{
		Hide( true );
		OnButtonPressed cb = m_YesCallback;
		m_YesCallback = null;
		if( cb != null )
		{
			cb();
		}
	}
	
	void OnNoPressed()
	{
		Hide( true );
		OnButtonPressed cb = m_NoCallback;
		m_NoCallback = null;
		if( cb != null )
		{
			cb();
		}
	}

	void UseYesNoButtons()
	{
		YesButton.gameObject.SetActive( true );
		NoButton.gameObject.SetActive( true );
		OkButton.gameObject.SetActive( false );
	}

	void UseOkButton()
	{
		YesButton.gameObject.SetActive( false );
		NoButton.gameObject.SetActive( false );
		OkButton.gameObject.SetActive( true );
	}

	/// <summary>
	/// Shows or hides only the main panel, without calling the base Hide: true hides it and false
	/// shows it.
	/// </summary>
	public override void Hide(bool tf)
	{
		m_MainPanel.gameObject.SetActive( !tf );
	}
}
