/*
 * Plays the attack clip and freezes it partway through while the tower still has a target. After
 * the attack keyframe delay, it fires at the targets that were saved when the attack began.
 */
using UnityEngine;
using System.Collections; 

public class AnimationBehaviour_Hold : AnimationBehaviour
{ 
    public float m_HoldPerct = 0.25f;
    protected bool m_IsHolding = false;
    
    private float TimeBeforeHolding
    {
        get
        {
            // With the defaults, 0.25 × 1.458 ≈ 0.36 seconds.
            return m_HoldPerct * m_AttackAnimLength;
        }
    }

    override public void Animate(Animator animator)
    {
        if (animator != null)
        {
            // The clip and hold start only when Attack is false, but a fire coroutine starts on
            // every call.
            if (!animator.GetBool("Attack"))
            {
                animator.SetBool("Attack", true);
                animator.speed = AnimationSpeed;
                StartCoroutine(StartHold(animator));
            }
        }
        StartCoroutine(FireProjectile_Coroutine());
    }

    virtual protected IEnumerator StartHold(Animator animator)
    {
        yield return new WaitForSeconds(TimeBeforeHolding);
        // If no targets are left, the clip keeps playing instead of freezing.
        if (m_Tower.HasAtLeastOneTarget)
        {
            SetSpeed(animator, 0.0f);
        }
    }

    virtual protected IEnumerator FireProjectile_Coroutine()
    {
        // save the targets in case the target dies during the attack...
        for (int i = 0; i < m_Tower.m_MaxNumTargets; ++i)
        {
            // Targets are copied before the delay, so the volley still goes to the creeps chosen
            // at the start even if Targets changes in the meantime.
            m_Tower.SavedTargets[i] = m_Tower.Targets[i];
        }
        yield return new WaitForSeconds(m_Tower.AttackKeyframeLength);

        m_Tower.PlaySound(GameUnit.UnitSounds.Attack_SFX);
        
        // Fires only if the tower still has a target, but FinishedAttackAnimation is called either
        // way.
        if (m_Tower.HasAtLeastOneTarget)
        {
            for (int i = 0; i < m_Tower.SavedTargets.Length; ++i)
            {
                if(m_Tower.SavedTargets[i] != null)
                {
                    m_Tower.AttackBehaviour.Fire(m_Tower, m_Tower.SavedTargets[i] as Creep);
                }
            }
        }

		m_Tower.FinishedAttackAnimation();
    }
}
