/*
 * Stores an ability type in a Slot as its integer enum value.
 */
using UnityEngine;

public class AbilitySlot :Slot {

	public Ability.AbilityType m_AbilityType;

	public override void SetSlotValue(int val)
	{
		// The cast does no range check.
		m_AbilityType = (Ability.AbilityType)val;
	}
	
	public override int GetSlotValue()
	{
		return (int)m_AbilityType;
	}

}
