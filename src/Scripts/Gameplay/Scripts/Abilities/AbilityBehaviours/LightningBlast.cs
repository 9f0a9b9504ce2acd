/*
 * Activate starts a coroutine that strikes the target creep. It spawns a bolt, waits 0.2 seconds,
 * plays the sound, spawns an explosion just above the creep and applies the ability's blast hit,
 * then spawns rays 0.1 seconds later. About 2.1 seconds after that it destroys itself and the
 * ability. The creep is checked for death before the bolt and again after the delay, and a dead
 * creep ends everything early with cleanup.
 */
using System.Collections;
using UnityEngine;

public class LightningBlast : AbilityBehaviour
{
	public override void Activate (Ability ability)
	{
		base.Activate (ability);
		
		StartCoroutine(Active_Coroutine(ability));
	}
	
	public ParticleRenderer m_Bolt;
	public ParticleRenderer m_Explosion;
	public ParticleRenderer m_Rays;
	
	private IEnumerator Active_Coroutine(Ability ability)
	{
		// Player has used an ability!
		AceLevelController.EntityFactory.NumAbilitiesUsed++;
		
		Creep creep = ability.TargetGameUnit as Creep;
		
		if( creep.IsDead )
		{
			// Get that crap outta here
			Destroy(gameObject);
			Destroy(ability.gameObject);
			yield break;
		}
		
		Instantiate(m_Bolt, transform.position, Quaternion.identity);
		
		yield return new WaitForSeconds(0.2f);
		
		if( creep.IsDead )
		{
			Destroy(gameObject);
			Destroy(ability.gameObject);
			yield break;
		}
		
		audio.Play();		
		
		Vector3 offset = Vector3.zero;
		// Effects are lifted 0.1 units above the creep's position.
		offset.y = 0.1f;
		
		Instantiate(m_Explosion, creep.Transform.position + offset, Quaternion.identity);
		
		// Deal the damage...
		creep.ReceiveHit(ability.InitialBlastHitData);
		
		yield return new WaitForSeconds(0.1f);
		
		Instantiate(m_Rays, creep.Transform.position + offset, Quaternion.identity);
		
		// Together with the next wait, the objects stay 2.1 seconds after the rays are spawned.
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(2.0f);
		
		// Destroy this behaviour's object
		Destroy(gameObject);
		
		// Destroy the ability
		Destroy(ability.gameObject);
	}
}
