using UnityEngine;

/// <summary>
/// A popup for stepping a number up or down by 1 within a range. When it closes, the final value
/// and its owner object are passed to the callback given to Display.
/// </summary>
public class VariableModifierMenu : AceMenu 
{
	public delegate void OnMenuClosed( GameObject go, float resultingAmount );

	private enum Text
	{
		Title,
		Variable,
	}

	/// <summary>
	/// The value is shown with no decimals. A stored 3.7 shows "4", and one increase makes it 4.7,
	/// shown as "5".
	/// </summary>
	private const string Precision = "f0";

	private AceMenuItemText TitleText { get { return m_TextItems[(int)Text.Title]; } }
	private AceMenuItemText VariableText { get { return m_TextItems[(int)Text.Variable]; } }

	private float m_TrackedVariable;
	private float m_MinVal;
	private float m_MaxVal;
	private GameObject m_VariableOwner;
	private OnMenuClosed m_OnMenuClosed;

	public void Display( string title, float startingVarAmount, float minVarAmount, float maxVarAmount, GameObject varOwner, OnMenuClosed onMenuClosed )
	{
		Show();
		TitleText.Text = AceTranslator.Translate( title );
		m_TrackedVariable = startingVarAmount;
		m_MinVal = minVarAmount;
		m_MaxVal = maxVarAmount;
		m_VariableOwner = varOwner;
		SetVariableText( m_TrackedVariable );
		m_OnMenuClosed = onMenuClosed;
	}

	/// <summary>
	/// The value is clamped after each step, so with a maximum of 5, an increase from 5 stays at 5.
	/// </summary>
	void OnIncrease()
	{
		m_TrackedVariable++;
		m_TrackedVariable = Mathf.Clamp( m_TrackedVariable, m_MinVal, m_MaxVal );
		SetVariableText( m_TrackedVariable );
	}
	
	void OnDecrease()
	{
		m_TrackedVariable--;
		m_TrackedVariable = Mathf.Clamp( m_TrackedVariable, m_MinVal, m_MaxVal );
		SetVariableText( m_TrackedVariable );
	}

	private void SetVariableText( float variable )
	{
		VariableText.Text = variable.ToString( Precision );
	}

	/// <summary>
	/// The callback is not cleared here, so each later close reports again until Display replaces
	/// it.
	/// </summary>
	public override void CloseMenu ()
	{
		base.CloseMenu ();
		if( m_OnMenuClosed != null )
		{
			m_OnMenuClosed( m_VariableOwner, m_TrackedVariable );
		}
	}
}
