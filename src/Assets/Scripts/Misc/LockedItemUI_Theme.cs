/*
 * Locks an element until PersistentData reports its theme unlocked. Confirming the description
 * asks the shopper to purchase that theme, and the purchase callback unlocks the element.
 */
using UnityEngine;

public class LockedItemUI_Theme : LockedItemUI
{
	public EpicDragonsStoreProductStock.Themes m_Type;
	
	protected override void OnReadDescriptionCallback ()
	{
		m_Shopper.PurchaseTheme(m_Type, PurchaseComplete);
	}
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsThemeUnlocked(m_Type);
	}	
	
	void PurchaseComplete( AceStoreProduct product )
	{
		this.SetLocked(false);
	}
}
