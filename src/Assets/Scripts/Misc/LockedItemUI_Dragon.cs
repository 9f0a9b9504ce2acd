/*
 * Locks an element until PersistentData reports its tower type unlocked as a dragon. Confirming
 * the description asks the shopper to purchase it, and completion unlocks the element.
 */
using UnityEngine;

public class LockedItemUI_Dragon : LockedItemUI
{
	public Tower.TowerType m_Type;
	
	protected override void OnReadDescriptionCallback ()
	{
		m_Shopper.PurchaseDragon(m_Type, PurchaseComplete);
	}
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsDragonUnlocked(m_Type);
	}	
	
	void PurchaseComplete( AceStoreProduct product )
	{
		this.SetLocked(false);
	}
}
