/*
 * Variant of the hold animation in which the hold starts after firing instead of on a timer. The
 * hold lasts m_HoldTime seconds, then the rest of the clip plays out before the attack is reported
 * finished. While the hold lasts, m_IsHolding blocks new fire coroutines.
 */
using UnityEngine;
using System.Collections; 

public class AnimationBehaviour_HoldTimed : AnimationBehaviour_Hold
{ 
    public float m_HoldTime = 0.0f;
    
    private float TimeBeforeHolding
    {
        get
        {
            return m_HoldPerct * m_AttackAnimLength;
        }
    }

    override public void Animate(Animator animator)
    {
        if (animator != null)
        {
            if (!animator.GetBool("Attack"))
            {
                animator.SetBool("Attack", true);
                animator.speed = AnimationSpeed;
            }
        }
        // No new volley starts while a hold is in progress.
        if (!m_IsHolding)
        {
            StartCoroutine(FireProjectile_Coroutine());
        }
    }
    override protected IEnumerator StartHold(Animator animator)
    {
        SetSpeed(animator, 0.0f);
        m_IsHolding = true;
        // With m_HoldTime at 0, the coroutine ends right after freezing and leaves speed at 0 and
        // m_IsHolding true, so Animate starts no further volleys until something else clears the
        // flag.
        if (m_HoldTime != 0.0f)
        {
            yield return new WaitForSeconds(m_HoldTime);

            SetSpeed(animator, AnimationSpeed);
            // Plays the rest of the clip; with the defaults this is (1 − 0.25) × 1.458 ≈ 1.09
            // seconds.
            yield return new WaitForSeconds((1 - m_HoldPerct) * m_AttackAnimLength);

            m_IsHolding = false;
            m_Tower.FinishedAttackAnimation();
        }
    }

    override protected IEnumerator FireProjectile_Coroutine()
    {
        // save the targets in case the target dies during the attack...
        for (int i = 0; i < m_Tower.m_MaxNumTargets; ++i)
        {
            m_Tower.SavedTargets[i] = m_Tower.Targets[i];
        }

        yield return new WaitForSeconds(m_Tower.AttackKeyframeLength);

        m_Tower.PlaySound(GameUnit.UnitSounds.Attack_SFX);
        // Unlike the base hold, this fires at the saved targets without checking
        // HasAtLeastOneTarget.
        for (int i = 0; i < m_Tower.SavedTargets.Length; ++i)
        {
            if (m_Tower.SavedTargets[i] != null)
            {
                m_Tower.AttackBehaviour.Fire(m_Tower, m_Tower.SavedTargets[i] as Creep);
            }
        }
        
        // Waits for the whole hold to end before finishing.
        yield return StartCoroutine(StartHold(m_Tower.m_Animator));

        m_Tower.FinishedAttackAnimation();
    }
}
