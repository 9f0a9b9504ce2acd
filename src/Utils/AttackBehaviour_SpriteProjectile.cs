/*
 * Ranged attack that spawns a sprite projectile through the entity factory. It first writes this
 * behaviour's projectile and impact animation names into the attacker's ranged HitData, so the
 * projectile uses them.
 */
using UnityEngine;
public class AttackBehaviour_SpriteProjectile : AttackBehaviour
{
    public string m_AnimPrefix_Proj = string.Empty;
    public string m_AnimPrefix_Impact = string.Empty;

    protected void SetupHitSprites(GameUnit attacker)
    {
        HitData hit = attacker.GetHitData(GameUnit.AttackTypes.Ranged);
        // This changes the attacker's shared HitData, so the names stay set for later uses of it.
        hit.m_SpriteProjAnimName = m_AnimPrefix_Proj;
        hit.m_SpriteImpactAnimName = m_AnimPrefix_Impact;
    }

    public override void Fire(GameUnit attacker, GameUnit target)
    {
        base.Fire(attacker, target);
        Tower tower = attacker as Tower;

        uint projectileID = 0;
        HitData hitData = null;

        SetupHitSprites(attacker);

        SpriteProjectile p = AceLevelController.EntityFactory.CreateSpriteProjectile(attacker.GetProjectileSpawnPosition(), attacker.transform.rotation, attacker.gameObject, target, attacker.GetHitData(GameUnit.AttackTypes.Ranged), projectileID, null);
        // The attacker must be a Tower; otherwise tower is null at this point.
        p.SetCollisionCallBack(tower.m_HitTargetCallBack);
    }
}
