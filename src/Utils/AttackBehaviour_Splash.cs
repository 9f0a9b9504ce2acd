using UnityEngine;

public class AttackBehaviour_Splash : AttackBehaviour_SpriteProjectile
{
    public GameObject m_ExplosionEffect;
    public HitData m_ExplosionHit;

    public AceArcMovement m_AttackProjectile;  
    public float m_ExplosionRadius = 1.5f; 
    
    private GameUnit m_LastTarget;
    
    public override void Fire( GameUnit attacker, GameUnit target)
    {
        m_Attacker = attacker;
        m_LastTarget = target; 
        
        AceArcMovement projectile = (AceArcMovement)Instantiate(m_AttackProjectile, attacker.GetProjectileSpawnPosition(), attacker.transform.rotation);
        projectile.AddOnReachedArcEndCB(ExplodeAttackProjectileCB);
        projectile.Move(attacker.GetProjectileSpawnPosition(), target.GetAimingPosition(), target.Transform.forward * target.MovementSpeed);
    }

    private void ExplodeAttackProjectileCB(AceArcMovement mover)
    {
        Vector3 explosionPos = mover.transform.position;
        if (m_LastTarget == null)
        {
            return;
        }
        explosionPos = m_LastTarget.GetAimingPosition();
        Instantiate(m_ExplosionEffect, explosionPos, Quaternion.identity);
        m_LastTarget.ReceiveHit(m_Attacker.GetHitData(GameUnit.AttackTypes.Ranged));
       
        Creep currentCreep = null;
        for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; ++i)
        {
            currentCreep = AceLevelController.EntityFactory.Creeps[i];
            if(Utils.PointInSphere(mover.transform.position, m_ExplosionRadius, currentCreep.Transform.position))
            {
                m_ExplosionHit.m_Direction = currentCreep.transform.position - mover.transform.position;
                currentCreep.ReceiveHit(m_ExplosionHit);
            }
            
        }
        Destroy(mover.gameObject);
    }
}
