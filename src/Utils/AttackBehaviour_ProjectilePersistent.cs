/*
 * Continuous attack: Fire starts a looping particle stream and enables a damage collider,
 * InflictDamage applies the attacker's ranged hit to a given object, and OnFinishedAttacking stops
 * both.
 */
using UnityEngine;

public class AttackBehaviour_ProjectilePersistent : AttackBehaviour
{   
    public ParticleSystem m_Projectile;
    public Collider m_DamageArea;
    void Start()
    {
        // Set here as well as in Fire, so InflictDamage has an attacker even before the first
        // Fire.
        m_Attacker = GetComponent<GameUnit>();
        m_Projectile.loop = true;
    }

    public override void Fire(GameUnit attacker, GameUnit target)
    {
        base.Fire(attacker, target);

        m_Projectile.Play();
        m_DamageArea.enabled = true;
    }
    
    void InflictDamage(GameObject target)
    {
        // Deals no damage while the game is paused at a time scale of zero.
        if (Time.timeScale == 0 )
        {
            return;
        }
        GameUnit unit = target.GetComponent<GameUnit>();
        
        // update direction before fire
        m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged).m_Direction = m_Attacker.transform.forward;
        
        // Objects without a GameUnit are ignored, though only after the direction has been
        // refreshed.
        if (unit != null)
        {
            unit.ReceiveHit(m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged));                             // damage it
        }
    }
    
    public override void OnFinishedAttacking(GameUnit attacker)
    {
        base.OnFinishedAttacking(attacker);
        m_Projectile.Stop();
        m_DamageArea.enabled = false;
    }
}
