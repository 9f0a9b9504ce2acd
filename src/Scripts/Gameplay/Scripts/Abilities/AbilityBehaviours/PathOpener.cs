/*
 * Sets the grid cell under this object walkable or not, and its buildability too when
 * m_OpenBuilding is set. It then recalculates pathing and plays the optional animation and sound.
 * The grid is found in Start and looked up again if it is still null, so an open or close that
 * comes before Start still reaches it.
 */
using UnityEngine;

public class PathOpener : MonoBehaviour
{
	public Animator m_Animator;
	public string m_OpenPathAnim = string.Empty;

	private AceGrid m_Grid;

	public bool m_OpenBuilding = false;

	void Start()
	{
		m_Grid = FindObjectOfType (typeof (AceGrid)) as AceGrid;
	}

	public void OpenPath()
	{
		DoPathModification (true);
	}

	public void ClosePath()
	{
		DoPathModification (false);
	}

	void DoPathModification( bool open )
	{
		if (m_Grid == null)
		{
			m_Grid = FindObjectOfType (typeof (AceGrid)) as AceGrid;
			if (m_Grid == null)
			{
				Debug.LogError ("Grid is null!");
				return;
			}
		}
		
		m_Grid.OnSetCellWalkable (transform.position, open);
		
		if (m_OpenBuilding)
			m_Grid.OnSetCellBuildable (transform.position, open);

		// Pathing is recomputed only after the cell flags change, so routes reflect the new state.
		m_Grid.RecalculatePathing();

		if (m_Animator != null && !string.IsNullOrEmpty (m_OpenPathAnim))
		{
			m_Animator.Play (m_OpenPathAnim);
		}

		if( audio )
		{
			audio.Play();
		}
	}
}
