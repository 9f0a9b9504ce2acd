/*
 * Handles a DragDropItem dropped on this area. If the item carries a ToggleButton, its check-mark
 * sprite becomes both the background and the check mark of this area's toggle.
 */
using UnityEngine;

public class ImageDropArea : MonoBehaviour
{
    public GameObject m_Receiver;
    public ToggleButton m_ToggleButton;
    public string m_ReceiverFunction = string.Empty;

	private void Start()
	{
	
	}

    public void SetImage( DragDropItem ddo )
    {
        ToggleButton toggleButton = ddo.GetComponent<ToggleButton>();

        if( toggleButton != null )
        {
            m_ToggleButton.SetBackgroundImage( toggleButton.m_CheckMark.spriteName );
            m_ToggleButton.SetCheckMarkImage( toggleButton.m_CheckMark.spriteName );
        }

        // The receiver gets this area's toggle only when both a receiver and a function name are
        // set.
        if( m_Receiver != null && !string.IsNullOrEmpty( m_ReceiverFunction ) )
        {
            m_Receiver.SendMessage( m_ReceiverFunction , m_ToggleButton );
        }
    }
}
