/*
 * Locks an element behind a star count rather than a purchase, and shows the required count on the
 * lock button. The description callback is not overridden, so confirming does nothing further.
 */
using UnityEngine;

public class LockedItemUI_World : LockedItemUI
{
	public AceMenuItemSlicedSprite m_Star;
	public int m_StarsRequired = 45; 
	
	public override void Start ()
	{
		base.Start();
		
		//Show stars required on lock button as text
		m_LockButton.ButtonText = m_StarsRequired.ToString();
	}
	
	public override bool IsLocked ()
	{
		// With 45 stars required, 44 collected stays locked and 45 unlocks.
		return PersistentData.Get().GetNumStarsCollected(false) < m_StarsRequired;
	}
	
	public override void SetLocked (bool locked)
	{
		base.SetLocked (locked);
		
		m_Star.Hide(!locked);
	}
}
