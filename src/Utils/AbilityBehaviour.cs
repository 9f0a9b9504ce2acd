/*
 * Base for the object that an Ability spawns: Activate stores the ability, and CheckForHits lets
 * subclasses apply a HitData to the living creeps in an area.
 */
using UnityEngine;

public class AbilityBehaviour : MonoBehaviour
{
	protected Ability m_Ability;

	// Use this for initialization
	void Start ()
	{	
	}

	virtual public void Activate(Ability ability)
	{
		m_Ability = ability;
	}

	virtual protected int CheckForHits(Vector3 centerImpactPoint, HitData hit, float radius)
	{
		int targetsHit = 0;
		Creep currentCreep = null;
		for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; ++i)
		{
			currentCreep = AceLevelController.EntityFactory.Creeps[i];
			// Dead creeps are skipped and height is ignored; the return value counts only the
			// creeps this hit killed, not every creep it struck.
			if (!currentCreep.IsDead && Utils.PointInSphereIgnoreHeight(centerImpactPoint, radius, currentCreep.Transform.localPosition))
			{
				currentCreep.ReceiveHit(hit);
				if (currentCreep.IsDead)
				{
					targetsHit++;
				}
			}
		}
		return targetsHit;
	}
}
