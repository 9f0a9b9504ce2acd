/*
 * Lets a GameUnit stun the units around it. ObjectInRange and ObjectOutOfRange keep a list of
 * nearby GameUnits. StunObjects starts PlayStunAttack only when the cooldown has elapsed and the
 * unit is moving. The attack plays, the unit idles, and after a delay every listed unit is stunned
 * and the cooldown begins. Pathing resumes once the animator reaches Walk.
 */
using UnityEngine;
using System.Collections;

public class Stunner : MonoBehaviour
{
    public GameObject m_StunEffect;
    public AnimationClip m_StunAnimation;
    public AudioSource m_StunSoundSource;

    GameUnit m_Unit;

    public float m_StunLength = 3.0f;
    public float m_StunCooldownTime = 5.0f;
    public float m_TimeBeforeParticleShows = 1.2f;

    System.Collections.Generic.List<GameUnit> m_ObjectsInRange = new System.Collections.Generic.List<GameUnit>();

    bool m_StunTimerReset = true;

    void Start()
    {
        m_Unit = GetComponent<GameUnit>();
    }

    public void ObjectInRange(GameObject obj)
    {
        GameUnit unit = obj.GetComponent<GameUnit>();
        // The Contains check stops a unit from being listed twice.
        if (unit && !m_ObjectsInRange.Contains(unit))
        {
            m_ObjectsInRange.Add(unit);
        }
    }

    public void ObjectOutOfRange(GameObject obj)
    {
        GameUnit unit = obj.GetComponent<GameUnit>();
        if (unit)
        {
            m_ObjectsInRange.Remove(unit);
        }
    }

    public void StunObjects()
    {
        // A unit whose movement speed is zero, for example one that is itself stunned, does not
        // attack.
        if (!m_StunTimerReset || m_Unit.MovementSpeed == 0.0f) { return; }
        StartCoroutine(PlayStunAttack());
    }

    IEnumerator PlayStunAttack()
    {
        m_Unit.m_Animator.Play(Animator.StringToHash("Attack"));
        m_Unit.SetBehaviourState(new IdleBehaviorState(m_Unit));

        // Scaled by animator speed. Example: 1.2 / 1.0 * 2 = 2.4 s at normal speed, or 1.2 s at
        // speed 2.
        yield return new WaitForSeconds(m_TimeBeforeParticleShows / m_Unit.m_Animator.speed * 2.0f);

        if (m_Unit.IsDead) { yield break; }

        if (m_StunSoundSource != null)
        {
            m_StunSoundSource.Play();
        }

        Instantiate(m_StunEffect, transform.position, Quaternion.identity);
        m_ObjectsInRange.ForEach(u => u.Stun(m_StunLength));
        // The cooldown runs from the moment of the stun, not from the StunObjects call.
        StartCoroutine(UpdateStunTimer(m_StunCooldownTime));

        while (!m_Unit.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
        {
            yield return new WaitForEndOfFrame();
        }

        if (!m_Unit.IsDead)
        {
            // The waypoint navigator is marked dirty before pathing resumes.
            m_Unit.WPNavigator.IsDirty = true;
            m_Unit.SetBehaviourState(new PathingBehaviorState(m_Unit));
        }
    }

    IEnumerator UpdateStunTimer(float cooldownTime)
    {
        m_StunTimerReset = false;

        yield return new WaitForSeconds(cooldownTime);

        m_StunTimerReset = true;
    }
}
