/*
 * The base for a purchasable or lockable UI element. Start finds the store shopper and applies the
 * lock state from IsLocked, which is always locked in this base. Locking shows the lock button and
 * disables the unlocked collider. A lock interaction either shows a translated description popup
 * whose confirmation runs OnReadDescriptionCallback, or calls that callback directly. Subclasses
 * override the lock test and the callback.
 */
using UnityEngine;

public class LockedItemUI : MonoBehaviour
{
	public YesNoMenu m_PopUpMenu;
	public MenuItemButton m_LockButton;
	
	public UnityEngine.Collider m_UnlockedCollider;
	public string m_ItemDescriptionKey = string.Empty;
	
	protected EpicDragonsStoreShopper m_Shopper;
	
	public virtual void Start() 
	{
		m_Shopper = FindObjectOfType<EpicDragonsStoreShopper>();
		this.SetLocked(this.IsLocked());
	}
	
	public virtual void SetLocked(bool locked)
	{
		
		if (m_LockButton != null)
		{
			// The lock button is visible only while locked, and the unlocked collider accepts
			// input only while unlocked.
			m_LockButton.Hide(!locked);
		}
		
		if (m_UnlockedCollider != null)
		{
			m_UnlockedCollider.enabled = !locked;
		}
	}
	
	void OnLockInteraction(GameObject obj)
	{
		// A null or empty key skips the popup and goes straight to the callback.
		if (!string.IsNullOrEmpty(m_ItemDescriptionKey))
		{
			m_PopUpMenu.Display(AceTranslator.Translate(m_ItemDescriptionKey), OnReadDescriptionCallback);
		}
		else
		{
			OnReadDescriptionCallback();
		}
	}
	
	protected virtual void OnReadDescriptionCallback() {}
	
	public virtual bool IsLocked()
	{
		return true;
	}
}
