/*
 * A tower that hands out positions around itself. Its Awake and Start only size the target array
 * and set up ranges, instead of running the base setup.
 */
using UnityEngine;

public class MasterDragon : Tower {
	const float SurroundingAngleWedge = 36.0f;

	float m_fCurrentWedge = 0.0f;
	bool m_bGoLeft = false;

	public Vector3 GenerateSurroundingPosition() {
		// Each call widens the angle by 36 degrees and switches sides: +36, -72, +108, -144, then
		// 180 resets to +18, followed by -54, and so on.
		m_fCurrentWedge += SurroundingAngleWedge;
		m_bGoLeft = !m_bGoLeft;

		if ( m_fCurrentWedge >= ( 90.0f * 2 ) )
			m_fCurrentWedge = 18.0f;

		// The rotated vector starts from behind the dragon, is flattened to y = 0 and then scaled
		// to half length around the local position.
		Vector3 position = Utils.RotateVector( Utils.Axis.Y_Axis,
                                               m_bGoLeft ? m_fCurrentWedge : -m_fCurrentWedge, 
                                               -transform.forward, 
                                               true );
        position.y = 0.0f;

		return transform.localPosition + position * 0.5f;
	}

	protected override void Awake()
	{
		// A negative maximum target count is made positive before the target array is sized.
		m_MaxNumTargets = Mathf.Abs (m_MaxNumTargets);
		m_Targets = new GameUnit[m_MaxNumTargets];
	}

	public override void Start()
	{
		InitRanges ();


	}

	public override void AceUpdate()
	{
		base.AceUpdate ();
	}
}
