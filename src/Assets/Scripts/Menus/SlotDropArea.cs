/*
 * Accepts toggle items dropped onto a slot, copies the dropped item's slot value into this slot
 * and pins the item over it. OnDrop ignores items with no LockedItemUI or that are locked, and
 * sends the item back when this area itself is locked. SetImage releases the item placed before,
 * then notifies m_Receiver with the updated slot when a receiver and function name are set.
 */
using UnityEngine;

public class SlotDropArea : MonoBehaviour {
	public GameObject m_Receiver;
	public string	m_ReceiverFunction = string.Empty;

	public ToggleButton m_ToggleButton;

	public Slot m_Slot;

	ToggleButton m_PreviousToggle;
	LockedItemUI m_LockedItemUI;

	void Awake()
	{
		if (m_Slot == null)
		{
			m_Slot = GetComponent<Slot>();
		}

		m_LockedItemUI = GetComponent<LockedItemUI>();
	}

	void OnActivate(bool tf)
	{
		m_ToggleButton.IsChecked = true;
	}

	public void SetImage(ToggleButton otherToggle)
	{
		// A toggle belonging to another drop area is never placed here.
		if (otherToggle.GetComponent<SlotDropArea>() != null)
		{
			return;
		}

		if (otherToggle != null)
		{
			otherToggle.transform.parent.position = transform.position;
			// The item sits at this area's position, offset 0.05 along z.
			otherToggle.transform.parent.position += new Vector3(0, 0, 0.05f);
			m_Slot.m_IsEmpty = false;
			// The item previously in this slot is sent back and made draggable again, so only one
			// item sits here at a time, and the new one stops being draggable while it is active.
			if(m_PreviousToggle != null)
			{
				m_PreviousToggle.SendMessageUpwards("ResetPosition");
				m_PreviousToggle.SendMessageUpwards("EnableDragging", true);
			}
			if(otherToggle.gameObject.activeInHierarchy)
			{
				otherToggle.SendMessageUpwards("EnableDragging", false);
			}
			m_PreviousToggle = otherToggle;

			Slot slot = otherToggle.GetComponent<Slot>();
			m_Slot.SetSlotValue(slot.GetSlotValue());
		}

		if(m_Receiver != null && !string.IsNullOrEmpty(m_ReceiverFunction))
		{
			m_Receiver.SendMessage(m_ReceiverFunction, m_Slot);
		}
	}

	void SetAvailableToggleEnabled(ToggleButton available, bool enabled)
	{
		if(available != null)
		{
			available.collider.enabled = enabled;
			available.SetEnabled(enabled);
		}
	}

	void OnDrop(GameObject go)
	{
		ToggleButton toggle = go.GetComponentInChildren<ToggleButton>();
		if((toggle) != null)
		{
			LockedItemUI locked = go.GetComponent<LockedItemUI>();
			if(locked == null || locked.IsLocked())
			{
				return;
			}

			if(m_LockedItemUI != null && m_LockedItemUI.IsLocked())
			{
				toggle.SendMessageUpwards("ResetPosition");
				return;
			}

			SetImage(toggle);
		}
	}
}
