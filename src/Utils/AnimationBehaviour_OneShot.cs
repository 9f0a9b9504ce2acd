/*
 * Plays the attack clip once per Animate call at a speed set by attack speed. After the keyframe
 * delay it fires at the targets saved when the attack began, then reports the attack finished.
 */
using UnityEngine;
using System.Collections; 

public class AnimationBehaviour_OneShot : AnimationBehaviour
{    
    override public void Animate(Animator animator)
    {
        if (animator != null)
        {
            // Sets Attack on every call, without checking whether an attack is already running.
            animator.SetBool("Attack", true);
            animator.speed = AnimationSpeed;
        }
        StartCoroutine(FireProjectile_Coroutine());
    }

    protected IEnumerator FireProjectile_Coroutine()
    {
        // save the targets in case the target dies during the attack...
        for (int i = 0; i < m_Tower.m_MaxNumTargets; ++i)
        {
            m_Tower.SavedTargets[i] = m_Tower.Targets[i];
        }

        yield return new WaitForSeconds(m_Tower.AttackKeyframeLength);
        
        m_Tower.PlaySound(GameUnit.UnitSounds.Attack_SFX);
        // Fires at each non-null saved slot, with no HasAtLeastOneTarget check.
        for (int i = 0; i < m_Tower.SavedTargets.Length; ++i)
        {
            if (m_Tower.SavedTargets[i] != null)
            {
                m_Tower.AttackBehaviour.Fire(m_Tower, m_Tower.SavedTargets[i] as Creep);
            }
        }
        
        m_Tower.FinishedAttackAnimation();
    }
}
