/*
 * Drop target: when an object with a DragDropItem is dropped here, it calls the method named
 * m_OnDroppedCallback on m_EventReceiver with that item. Start logs an error if either field is
 * unset.
 */
using UnityEngine;

public class DragDropArea : MonoBehaviour 
{
    public GameObject m_EventReceiver = null;
	public string m_OnDroppedCallback = string.Empty;
    
    private void Start()
    {
        if (m_EventReceiver == null || 
            string.IsNullOrEmpty(m_OnDroppedCallback))
        {
            Debug.LogError("DragDropArea isn't going to do anything");
        }   
    }
    
    private void OnDrop(GameObject go) 
    {
        DragDropItem item = go.GetComponent<DragDropItem>();
        
        // Drops of objects without a DragDropItem are ignored.
        if (item != null)
        {            
            m_EventReceiver.SendMessage(m_OnDroppedCallback, item);
        }
    }
}
