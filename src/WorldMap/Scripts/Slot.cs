/*
 * World-map slot. Awake enables or disables its ToggleButton and collider based on m_IsUnlocked.
 * Start shows the starting item's button image in the slot's drop area. The slot value methods do
 * nothing in this base class.
 */
using UnityEngine;

public class Slot : MonoBehaviour 
{
	public int				m_SlotId;
	
	public bool				m_IsEmpty = true;
    public bool             m_IsUnlocked;

	public DragDropItem		m_StartingValue;

	void Awake()
	{
		SetEnabled(m_IsUnlocked);
	}

	void Start()
	{
        if (m_StartingValue)
        {
            SlotDropArea area = GetComponent<SlotDropArea>();
            if (area)
            {
                area.SetImage(m_StartingValue.GetComponentInChildren<ToggleButton>());
            }
        }
    }

	public virtual void SetSlotValue(int val) {}
	/// <summary>
	/// Always returns 0 in this base class.
	/// </summary>
	public virtual int GetSlotValue()		  { return 0; }

	public void SetEnabled(bool enabled)
	{
		ToggleButton button = GetComponent<ToggleButton>();

		if (button)
		{
			// The collider is switched together with the button, so a locked slot's collider is
			// off too.
			collider.enabled = enabled;
            button.SetEnabled(enabled);
		}
	}
}
