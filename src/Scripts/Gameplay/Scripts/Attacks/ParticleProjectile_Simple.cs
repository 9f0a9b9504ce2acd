using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each shot casts three parallel rays 0.5 units apart, and each unit is damaged at most once per
/// shot.
/// </summary>
public class ParticleProjectile_Simple : AttackBehaviour
{
	public ParticleSystem m_Projectile;
	
	private List<GameUnit> m_SavedHits = new List<GameUnit>();
	
	// Use this for initialization
	void Start ()
	{
		m_Attacker = GetComponent<Tower>();
		m_Projectile.Stop();
	}

	public override void Fire (GameUnit attacker, GameUnit target)
	{
		base.Fire (attacker, target);
		
		m_Projectile.Stop();
		m_Projectile.Emit(1);
		
		// Cleared per shot, so the once-only rule applies within a single Fire.
		m_SavedHits.Clear ();
		
		// Shoot from the left, up the middle, and the right side
		DoRayCast (attacker, target, attacker.transform.right * 0.5f);
		DoRayCast (attacker, target, Vector3.zero);
		DoRayCast (attacker, target, -attacker.transform.right * 0.5f);
	}

	// Create a ray with the specified initial position offset
	void DoRayCast (GameUnit attacker, GameUnit target, Vector3 originOffset)
	{
		// Only the target's layer is hit, along the attacker's forward direction, up to
		// AttackRange.
		RaycastHit[] hits = Physics.RaycastAll (attacker.transform.position + originOffset, attacker.transform.forward, attacker.AttackRange, 1 << target.gameObject.layer);
		
		for (int i = 0; i < hits.Length; ++i)
		{
			GameUnit hitUnit = hits[i].transform.GetComponent<GameUnit>();
			
			// Make sure we don't hit an object twice
			if (m_SavedHits.Contains (hitUnit) == false)
			{
				hitUnit.ReceiveHit (attacker.GetHitData (GameUnit.AttackTypes.Ranged));
				m_SavedHits.Add (hitUnit);
			}
		}
	}
	
	public override void OnFinishedAttacking (GameUnit attacker)
	{
		base.OnFinishedAttacking (attacker);
		
		m_Projectile.Stop();
	}
}
