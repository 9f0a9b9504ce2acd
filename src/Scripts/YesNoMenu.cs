using UnityEngine;

public class YesNoMenu : AceMenu 
{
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

	public delegate void fi();
	private fi m_YesCallback;
	private fi m_NoCallback;

	public void Display( string text )
	{
		Hide( false );
		SetText( text );
		SetCallback( null, null );
		UseOkButton();
	}
	public void Display( string text, fi yesCB )
	{
		Hide( false );
		SetText( text );
		SetCallback( yesCB, null );
		UseOkButton();
	}
	public void Display( string text, fi yesCB, fi noCB )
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
	
	public void SetCallback( fi yesCB )
	{
		m_YesCallback = yesCB;
	}
	public void SetCallback( fi yesCB, fi noCB )
	{
		m_YesCallback = yesCB;
		m_NoCallback = noCB;
	}
	
	void OnYesPressed()
	{
		Hide( true );
		fi cb = m_YesCallback;
		m_YesCallback = null;
		if( cb != null )
		{
			cb();
		}
	}
	
	void OnNoPressed()
	{
		Hide( true );
		fi cb = m_NoCallback;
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

	public override void Hide(bool tf)
	{
		m_MainPanel.gameObject.SetActive( !tf );
	}
}
