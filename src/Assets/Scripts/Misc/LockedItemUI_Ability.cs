using UnityEngine;

public class LockedItemUI_Ability : LockedItemUI
{
	public Ability.AbilityType m_Type;
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsAbilityUnlocked(m_Type);
	}	
}
