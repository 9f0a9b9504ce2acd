/*
 * Snaps the blocker onto the grid and has its linked PathOpener close that cell, which marks it
 * unwalkable and recomputes pathing.
 */
using UnityEngine;

public class PathBlocker : AbilityBehaviour
{
	public PathOpener m_PathOpener;

	public override void Activate( Ability ability )
	{
		base.Activate (ability);

		AceGrid grid = FindObjectOfType (typeof (AceGrid)) as AceGrid;

		transform.position = grid.GetSnapPosition (transform.position);

		m_PathOpener.ClosePath();
	}
}
