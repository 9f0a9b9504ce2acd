/*
 * Locks an element until PersistentData reports its slot unlocked. Confirming the description asks
 * the shopper to purchase the slot, and completion logs a message and unlocks the element.
 */
using UnityEngine;

public class LockedItemUI_Slot : LockedItemUI
{
	public EpicDragonsStoreProductStock.Slots m_Type;
	
	protected override void OnReadDescriptionCallback ()
	{
		m_Shopper.PurchaseSlot(m_Type, PurchaseComplete);
	}
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsSlotUnlocked(m_Type);
	}	
	
	void PurchaseComplete( AceStoreProduct product )
	{
		Debug.Log("Purchase SLOT Complete!");
		this.SetLocked(false);
	}
}
