/*
 * Locks an element until PersistentData reports its editor prop type unlocked. Confirming the
 * description asks the shopper to purchase that prop, and the purchase callback unlocks the
 * element.
 */
using UnityEngine;

public class LockedItemUI_Prop : LockedItemUI
{
	public EpicDragonsStoreProductStock.EditorPropType m_Type;
	
	protected override void OnReadDescriptionCallback ()
	{
		m_Shopper.PurchaseProp(m_Type, PurchaseComplete);
	}
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsPropUnlocked(m_Type);
	}	
	
	void PurchaseComplete( AceStoreProduct product )
	{
		this.SetLocked(false);
	}
}
