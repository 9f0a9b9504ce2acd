// Stand-in for NGUI's UIInput: keeps the text typed into it and shows it on its label. The host types
// by setting text, and only into an enabled one.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    string m_Text = string.Empty;

    public string text
    {
        get { return m_Text; }
        set
        {
            m_Text = value != null ? value : string.Empty;
            if (label != null)
            {
                label.text = m_Text;
            }
        }
    }
}
