using UnityEngine;

public class LockedItemUI_Dragon : LockedItemUI
{
	public Tower.TowerType m_Type;
	
	public override bool IsLocked ()
	{
		return !PersistentData.Get().IsDragonUnlocked(m_Type);
	}	
}
