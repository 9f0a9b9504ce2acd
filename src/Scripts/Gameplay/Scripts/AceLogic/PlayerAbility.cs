/*
 * Provides the three targeting strategies for player abilities. Each returns true only on a frame
 * where the left mouse button goes down, or a touch has just ended, and a ray from the main camera
 * through the pointer hits the strategy's layer. A terrain hit stores the hit point as the
 * destination; a creep or tower hit stores that component as the target object.
 */
using UnityEngine;

public class PlayerAbility : Ability
{
	protected override bool ClickOnTerrainStrategy()
	{
		bool retValue = false;
		
		if (AceInput.GetMouseButtonDown( AceInput.MouseButtons.Mouse_Left ) ||
			(Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0)))
		{
			Ray cachedRay = Camera.main.ScreenPointToRay (AceInput.GetMousePosition());
			// The layer mask limits the ray to terrain, so creeps or towers in front of the ground
			// do not block it.
			int terrainLayer = Utils.NameToShiftedLayer ("Terrain");
			
			RaycastHit hit;
			if (Physics.Raycast (cachedRay, out hit, float.PositiveInfinity, terrainLayer))
			{
				retValue = true;
				m_Destination = hit.point;
			}
		}
		
		return retValue;
	}
	
	protected override bool ClickOnCreepStrategy()
	{
		bool retValue = false;
		
		if (AceInput.GetMouseButtonDown( AceInput.MouseButtons.Mouse_Left ) || 
			(Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0)))
		{
			Ray cachedRay = Camera.main.ScreenPointToRay (AceInput.GetMousePosition());
			int creepLayer = Utils.NameToShiftedLayer ("Creep");
			
			RaycastHit hit;
			if (Physics.Raycast (cachedRay, out hit, float.PositiveInfinity, creepLayer))
			{
				GameUnit creep = hit.collider.gameObject.GetComponent (typeof(Creep)) as Creep;
				
				// Dead creeps are rejected, so clicking one leaves the target unchanged and
				// returns false.
				if (!creep.IsDead)
				{
					m_TargetObject = creep;
					retValue = true;
				}
			}
		}
		
		return retValue;
	}
	
	protected override bool ClickOnTowerStrategy()
	{
		bool retValue = false;
		
		if (AceInput.GetMouseButtonDown( AceInput.MouseButtons.Mouse_Left ) || 
			(Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0)))
		{
			Ray cachedRay = Camera.main.ScreenPointToRay (AceInput.GetMousePosition());
			int towerLayer = Utils.NameToShiftedLayer ("Tower");
			
			RaycastHit hit;
			if (Physics.Raycast (cachedRay, out hit, float.PositiveInfinity, towerLayer))
			{
				// Unlike the creep strategy, any tower that is hit is accepted without further
				// checks.
				m_TargetObject = hit.collider.gameObject.GetComponent (typeof(Tower)) as Tower;
				retValue = true;
			}
		}
		
		return retValue;
	}
}
