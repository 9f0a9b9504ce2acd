/*
 * On activation, the hazard snaps to a grid cell and marks that cell unbuildable. ApplyHit passes
 * the configured hit data to a unit, and Apply does so for any GameObject that has a GameUnit,
 * ignoring others.
 */
using UnityEngine;

public class PathHazard : AbilityBehaviour
{
	public HitData m_HitData;

	public override void Activate( Ability ability )
	{
		base.Activate (ability);

		AceGrid grid = FindObjectOfType (typeof (AceGrid)) as AceGrid;

		transform.position = grid.GetSnapPosition (transform.position);

		grid.OnSetCellBuildable (transform.position, false);
	}

	void Apply( GameObject target )
	{
		// Query for a creep script
		GameUnit unit = target.GetComponent<GameUnit>();
		
		if (unit != null)
		{
			ApplyHit (unit);
		}
	}

	public void ApplyHit( GameUnit unit )
	{
		unit.ReceiveHit (m_HitData);
    }
}
