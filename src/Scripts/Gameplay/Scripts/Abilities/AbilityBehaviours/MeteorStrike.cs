/*
 * The meteor travels under a Mover component, and Activate estimates how long it needs to reach
 * the ability's target before it counts as landed. On landing it stops the Mover and plays the
 * sound. It spawns rays, explosion and crack effects at ground level, fades its colour over the
 * post-collision lifetime and schedules its own destruction. It then applies the blast through
 * CheckForHits and reports an achievement when more than five units are hit.
 */
using System.Collections;
using UnityEngine;

public class MeteorStrike : AbilityBehaviour
{
	public ParticleRenderer m_Rays;
	public ParticleRenderer m_Explosion;
	public ParticleRenderer m_Crack;
	
	public float m_LifetimeAfterCollision = 1.1f;
	
	/// <summary>
	/// The alpha of zero makes the colour lerp fade the meteor out.
	/// </summary>
	private static Color MeteorTargetColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	
	public override void Activate (Ability ability)
	{
		base.Activate (ability);

		float waitTime = 1.0f;
		
		Mover move = GetComponent<Mover>();
		if( move != null )
		{
			// Delay calculated by dividing distance by force magnitude
			waitTime = (ability.TargetPosition - transform.position).magnitude / move.m_Force.magnitude;
		}
		
		StartCoroutine( WaitForCollision(waitTime) );
	}
	
	private IEnumerator WaitForCollision( float waitTime )
	{
		yield return new WaitForSeconds (waitTime);

		CollideWithGround();
	}
	
	private void CollideWithGround()
	{
		GetComponent<Mover>().enabled = false;
		
		audio.Play();
		
		
		Vector3 effectPos = transform.position;
		// The effects are flattened to y = 0 so they sit on the ground, whatever height the meteor
		// is at.
		effectPos.y = 0.0f;
		
		Instantiate(m_Rays, effectPos, Quaternion.identity);
		Instantiate(m_Explosion, effectPos, Quaternion.identity);
		Instantiate(m_Crack, effectPos, Quaternion.identity);
		
		StartCoroutine(Utils.LerpColorOverTime(gameObject, MeteorTargetColor, m_LifetimeAfterCollision, "_Color"));
		
		Destroy(gameObject, m_LifetimeAfterCollision);

		// Hits are checked from the meteor's own position, not the flattened effect position.
		int hitCount = CheckForHits( transform.position, m_Ability.InitialBlastHitData, m_Ability.m_fExplosionRadius );

		// Six or more hits are needed for the achievement.
		if ( hitCount > 5 )
		{
			EpicDragonsPlayServiceGame playServices = FindObjectOfType (typeof (EpicDragonsPlayServiceGame)) as EpicDragonsPlayServiceGame;

			if( playServices != null)
				playServices.ReportAchievement ("achievement_expert_aim");
			
		}
		
		// The ability object goes at once, while the meteor itself lingers until its fade ends.
		Destroy(m_Ability.gameObject);
	}
}
