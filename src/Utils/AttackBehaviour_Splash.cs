/*
 * Area attack: Fire launches an arcing projectile at the target. When the projectile lands, the
 * target takes the attacker's ranged hit, and every creep near the projectile also takes a
 * separate explosion hit.
 */
using UnityEngine;

public class AttackBehaviour_Splash : AttackBehaviour_SpriteProjectile
{
    public GameObject m_ExplosionEffect;
    public HitData m_ExplosionHit;

    public AceArcMovement m_AttackProjectile;  
    public float m_ExplosionRadius = 1.5f; 
    
    public override void Fire( GameUnit attacker, GameUnit target)
    {
        // Does not call the base Fire, so neither the ranged hit direction nor the sprite names
        // are set here.
        m_Attacker = attacker;
        
        AceArcMovement projectile = (AceArcMovement)Instantiate(m_AttackProjectile, attacker.GetProjectileSpawnPosition(), attacker.transform.rotation);
        projectile.AddOnReachedArcEndCB(delegate(AceArcMovement mover) { ExplodeAttackProjectileCB(mover, target); });
        // Passes the target's forward direction times its speed to Move, along with the aim
        // position.
        projectile.Move(attacker.GetProjectileSpawnPosition(), target.GetAimingPosition(), target.Transform.forward * target.MovementSpeed);
    }

    private void ExplodeAttackProjectileCB(AceArcMovement mover, GameUnit target)
    {
        Vector3 explosionPos = mover.transform.position;
        // If the target was destroyed during the flight, the projectile is removed without
        // exploding.
        if (target == null)
        {
            Destroy(mover.gameObject);
            return;
        }
        explosionPos = target.GetAimingPosition();
        Instantiate(m_ExplosionEffect, explosionPos, Quaternion.identity);
        target.ReceiveHit(m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged));
       
        Creep currentCreep = null;
        for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; ++i)
        {
            currentCreep = AceLevelController.EntityFactory.Creeps[i];
            // Splash range is measured from the projectile rather than the aim position, and dead
            // creeps and the direct target are included, so the target can take both hits.
            if(Utils.PointInSphere(mover.transform.position, m_ExplosionRadius, currentCreep.Transform.position))
            {
                // The shared explosion hit is re-aimed for each creep so that it points away from
                // the impact.
                m_ExplosionHit.m_Direction = currentCreep.transform.position - mover.transform.position;
                currentCreep.ReceiveHit(m_ExplosionHit);
            }
            
        }
        Destroy(mover.gameObject);
    }
}
