/*
 * Chain attack: Fire draws a stretched particle beam to the target and applies the full ranged
 * hit. HitNearbyTargets then jumps to further creeps near the last one hit, halving the damage at
 * each jump and drawing a beam per jump for as long as particle systems remain. Afterwards the
 * shared HitData's damage is restored, and OnFinishedAttacking stops every beam.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackBehaviour_StretchToTarget : AttackBehaviour
{
    private const int DefaultLength = 3;
    public ParticleSystem[] m_Projectiles;
    public int m_AdditionTargetsHit = 3;
    public float m_MaxJumpDistance = 4;
    private const float SecondsToStopTurning = 0.5f;
    private FindTargetBehaviour m_FindTargetBehaviour;

    void Start()
    {
        // Squared once here, so a value of 4 reaches CloseEnoughToPos as 16.
        m_MaxJumpDistance *= m_MaxJumpDistance;
        m_FindTargetBehaviour = GetComponent<FindTargetBehaviour>();
    }

    private float CalculateLength(Vector3 startPosition, Vector3 targetPosition)
    {
        // assumes local rotation on the particle system....
        return (DefaultLength - (targetPosition - startPosition).magnitude - SecondsToStopTurning) * 0.5f;
    }

    private void StretchToTarget(Vector3 startPosition, Vector3 targetPosition, ParticleSystem system)
    {
        // get the 'max length' particle renderer.
        ParticleSystemRenderer renderer = system.GetComponent<ParticleSystemRenderer>();        
        system.transform.position = startPosition;
        system.transform.forward = (targetPosition - startPosition).normalized;
        renderer.lengthScale = CalculateLength(startPosition, targetPosition);
        // Stops emission so the system shows only the single particle emitted below.
        system.Stop();
        
        // emit the 'damage' particle indicator.
        system.Emit(1);
    }

    public override void Fire(GameUnit attacker, GameUnit target)
    {
        base.Fire(attacker, target);
        // m_Projectiles[0] draws the beam to the first target; chained jumps use slot 1 onward.
        StretchToTarget(attacker.ProjectileNode.transform.position, target.GetAimingPosition(), m_Projectiles[0]);
        HitData hit = m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged);
        target.ReceiveHit(hit);
        HitNearbyTargets(target, hit);
    }

    private void HitNearbyTargets(GameUnit lastTargetHit,  HitData hit)
    {
        // special type tower, where the damage goes down as it jumps nearby targets...
        float damageTmp = hit.m_fDamage;

        int currentTargetsHit = 0;
        // Creeps are scanned in factory list order, not by distance, and each jump is measured
        // from the creep hit most recently.
        for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; ++i)
        {
            Creep currentCreep = AceLevelController.EntityFactory.Creeps[i];
            if(currentCreep != lastTargetHit && !currentCreep.IsDead && Utils.CloseEnoughToPos(lastTargetHit.Transform.position, currentCreep.Transform.position, m_MaxJumpDistance, false))
            {
                 // Damage halves before each jump: with 100 on the first target, three jumps deal
                 // 50, 25 and 12.5.
                 hit.m_fDamage *= 0.5f;
                 currentCreep.ReceiveHit(hit);
                 
                 int idx = currentTargetsHit + 1;
                    // Jumps beyond the available particle systems still deal damage but draw no
                    // beam.
                    if (idx < m_Projectiles.Length)
                    {
                        StretchToTarget(lastTargetHit.GetAimingPosition(), currentCreep.GetAimingPosition(), m_Projectiles[idx]);
                    }

                lastTargetHit = currentCreep;
                
                 if(++currentTargetsHit >= m_AdditionTargetsHit)
                 {
                    break;
                 }
            }
        }

        // Damage is restored because hit is the attacker's own HitData, which later attacks reuse.
        hit.m_fDamage = damageTmp;
    }

    public override void OnFinishedAttacking(GameUnit attacker)
    {
        base.OnFinishedAttacking(attacker);

        for (int i = 0; i < m_Projectiles.Length; ++i)
        {
            m_Projectiles[i].Stop();
        }
	} 

   IEnumerator StopTurningTowardsTargetTimer(float secondsToStopTurningToTarget)
   {
      // Turns off turning toward the target for the given number of seconds, then turns it back
      // on.
      m_FindTargetBehaviour.m_AlwaysTurnTowardsTarget = false;
      yield return new WaitForSeconds(secondsToStopTurningToTarget);
      m_FindTargetBehaviour.m_AlwaysTurnTowardsTarget = true;
   }
}
