/*
 * Base attack: Fire records the attacker and target and refreshes the ranged hit direction, and
 * OnFinishedAttacking returns the unit to idle.
 */
using UnityEngine;

public class AttackBehaviour : MonoBehaviour
{
    protected GameUnit m_Attacker;
    protected GameUnit m_Target;
    
    public virtual void Fire(GameUnit attacker, GameUnit target)
    {
        m_Attacker = attacker;
        m_Target = target;
        
        // make sure the attacker always get the update from the direction.
        m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged).m_Direction = m_Attacker.transform.forward;
    }
    
    public virtual void OnFinishedAttacking(GameUnit attacker)
    {
        attacker.CrossFadeAnim("Idle", 1.0f);
        // Clearing Attack lets AnimationBehaviour_Hold start its clip again on the next Animate
        // call.
        attacker.m_Animator.SetBool("Attack", false);  
    }
}
