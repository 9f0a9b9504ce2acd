/*
 * Locks an element until PersistentData reports its ability type unlocked. Confirming the
 * description asks the shopper to purchase the ability, and completion unlocks the element.
 */
using UnityEngine;

public class LockedItemUI_Ability : LockedItemUI
{
	public Ability.AbilityType m_Type;
	
	protected override void OnReadDescriptionCallback ()
	{
		m_Shopper.PurchaseAbility(m_Type, PurchaseComplete);
	}
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsAbilityUnlocked(m_Type);
	}	
	
	void PurchaseComplete( AceStoreProduct product )
	{
		this.SetLocked(false);
	}
}
