/*
 * Hitscan attack: the ranged hit is applied the moment Fire runs. Particle effects show the
 * charge, shot and impact, and a targeting dot stays visible until the attack finishes.
 */
using UnityEngine;

public class AttackBehaviour_Instant : AttackBehaviour
{   
    public GameObject m_TargetingDot;
    public ParticleSystem m_ChargeEffect;
    public ParticleSystem m_ShotEffect;
    public ParticleSystem m_HitEffect;
    
    public override void Fire(GameUnit attacker, GameUnit target)
    {
        base.Fire(attacker, target);
         
        m_TargetingDot.transform.position = target.GetAimingPosition();
        m_TargetingDot.SetActive(true);
        m_ChargeEffect.Play();
        m_ShotEffect.Play();
        
        // Damage lands at once, with no projectile travel time.
        target.ReceiveHit(attacker.GetHitData(GameUnit.AttackTypes.Ranged)); 
                
        // The aim position is read again after the hit.
        m_HitEffect.transform.position = target.GetAimingPosition();
        m_HitEffect.Play();
    }
    
    public override void OnFinishedAttacking(GameUnit attacker)
    {
        base.OnFinishedAttacking(attacker);
        m_TargetingDot.SetActive(false);
    }
}
