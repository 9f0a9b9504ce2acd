/*
 * Prompts for a line of text. Display shows the menu with a header and a starting text, and stores
 * one callback, replacing any earlier one. OnSubmitPressed passes the current input to that
 * callback if one is set, then hides the menu.
 */
using UnityEngine;

public class InputBoxMenu : AceMenu
{
    public delegate void OnSubmittedInput( string input );

    private enum Text
    {
        Header = 0
    }


    public AceInputBox m_Input;

    OnSubmittedInput m_OnSubmittedInputCB;


    private AceMenuItemText HeaderText
    {
        get { return m_TextItems[ (int)Text.Header ]; }
    }


    public void Display( string headerText , string inputText , OnSubmittedInput cb )
    {
        Show();

        HeaderText.Text = headerText;
        m_Input.Text = inputText;

        m_OnSubmittedInputCB = cb;
    }

    private void OnSubmitPressed()
    {
        if( m_OnSubmittedInputCB != null )
        {
            m_OnSubmittedInputCB( m_Input.Text );
        }

        Hide();
    }
}
