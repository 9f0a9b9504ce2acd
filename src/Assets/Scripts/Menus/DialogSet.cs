using UnityEngine;

/// <summary>
/// A conversation: dialogs shown one after another in a DialogMenu. When the player has read a dialog
/// (pressed continue) the OnReadDialog callbacks are told and the next one is shown; ShowNextTopic moves on
/// without it. After the last one the menu closes and the OnReadDialogSet callbacks are told.
/// </summary>
public class DialogSet : MonoBehaviour
{
    [System.Serializable]
    public class Dialog
    {
        public string portrait = string.Empty;     // sprite of the speaking character
        public string texKey = string.Empty;       // key of the text in the string table
    }

    public delegate void OnReadDialog(Dialog dialog);
    public delegate void OnReadDialogSet(DialogSet dialogSet);

    public DialogMenu   m_DialogMenu;
    public Dialog[]     m_Dialogs = new Dialog[0];
    public float        m_SecondsPerCharacter = 0.03f;

    private int         m_CurrentDialog = -1;
    private OnReadDialog    m_OnReadDialog;
    private OnReadDialogSet m_OnReadDialogSet;

    private Dialog CurrentDialog
    {
        get { return (m_CurrentDialog >= 0 && m_CurrentDialog < m_Dialogs.Length) ? m_Dialogs[m_CurrentDialog] : null; }
    }

    public void AddOnReadDialogCB(OnReadDialog cb)
    {
        m_OnReadDialog += cb;
    }

    public void AddOnReadDialogSetCB(OnReadDialogSet cb)
    {
        m_OnReadDialogSet += cb;
    }

    /// <summary>
    /// Shows the first dialog.
    /// </summary>
    public void StartDialog()
    {
        m_CurrentDialog = -1;
        ShowNextTopic();
    }

    /// <summary>
    /// Shows the next dialog, or ends the set after the last one (once).
    /// </summary>
    public void ShowNextTopic()
    {
        if (m_CurrentDialog >= m_Dialogs.Length)
        {
            return;
        }

        m_CurrentDialog++;

        if (m_CurrentDialog < m_Dialogs.Length)
        {
            Dialog dialog = m_Dialogs[m_CurrentDialog];
            m_DialogMenu.DisplayDialog(dialog.portrait, dialog.texKey, m_SecondsPerCharacter, ReadCurrentDialog);
        }
        else
        {
            m_CurrentDialog = m_Dialogs.Length;
            m_DialogMenu.Hide();

            if (m_OnReadDialogSet != null)
            {
                m_OnReadDialogSet(this);
            }
        }
    }

    private void ReadCurrentDialog()
    {
        Dialog dialog = CurrentDialog;

        if (dialog == null)
        {
            return;
        }

        if (m_OnReadDialog != null)
        {
            m_OnReadDialog(dialog);
        }

        ShowNextTopic();
    }
}
