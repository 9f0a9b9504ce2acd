/*
 * Shows a translated line of dialog next to a character portrait, either all at once or typed out
 * over time. The first continue press during typing only completes the text. A press after that
 * runs the optional callback given to DisplayDialog.
 */
using UnityEngine;

public class DialogMenu : AceMenu
{
    enum Buttons
    {
        Continue
    }
    
    enum Text
    {
        Dialog,
        TapToContinue
    }
    
    public AceMenuItemSlicedSprite m_Portrait = null;
	
    private AceMenuItemText DialogText        { get { return m_TextItems[(int)Text.Dialog]; } }
    private AceMenuItemText TapToContinueText { get { return m_TextItems[(int)Text.TapToContinue]; } }

    private MenuItemButton ContinueButton { get { return m_Buttons[(int)Buttons.Continue]; } }

    private string m_CurrentDialog = string.Empty;

    /// <summary>
    /// Callback for the current dialog. Each DisplayDialog call replaces it, and it may be null.
    /// </summary>
    private OnReadDialog m_OnReadDialog;
    

    public delegate void OnReadDialog();
    
    public void DisplayDialog(string characterPortraitSprite, string dialogText, OnReadDialog onReadDialog)
    {
        DisplayDialog(characterPortraitSprite, dialogText, 0.0f, onReadDialog);
    }
    
    public void DisplayDialog(string characterPortraitSprite, string dialogText, float secondsPerCharacter)
    {
        DisplayDialog(characterPortraitSprite, dialogText, secondsPerCharacter, null);
    }
    
    public void DisplayDialog(string characterPortraitSprite, string dialogText, float secondsPerCharacter, OnReadDialog onReadDialog)
    {
        Show();
        // Stops any typing left from the previous dialog before the text is replaced.
        DialogText.StopTypeWriting();
        
        m_CurrentDialog = AceTranslator.Translate(dialogText);
        
        m_Portrait.SetSpriteImage(characterPortraitSprite);
        
        m_OnReadDialog = onReadDialog;
        
        if (secondsPerCharacter > 0.0f)
        {
            // The total duration is the per-character time times the length. For example, 0.05 s
            // over 40 characters types for 2 seconds.
            DialogText.TypeWriteText(m_CurrentDialog, secondsPerCharacter * m_CurrentDialog.Length);
        }
        else
        {
            DialogText.Text = m_CurrentDialog;
        }
    }
    
    private void OnContinueDialog()
    {           
        // While typing, a press shows the full text instead of moving on, so the reader must press
        // again to trigger the callback.
        if (DialogText.IsTypeWriting)
        {
            DialogText.StopTypeWriting();
            DialogText.Text = m_CurrentDialog;
        }
        else
        {                        
            if (m_OnReadDialog != null)
            {
                m_OnReadDialog();
            }
        }
    }
    
    /// <summary>
    /// An empty override, so the base menu's Update logic doesn't run for this menu.
    /// </summary>
    public override void Update()
    {        
    }
    
    public void SetCanContinue(bool canContinue)
    {
        ContinueButton.Hide(!canContinue);
    }
    
}
