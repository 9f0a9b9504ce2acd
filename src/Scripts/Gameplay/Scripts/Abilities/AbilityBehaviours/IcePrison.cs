/*
 * Activate scans the entity factory's creep list for living creeps that can still move and are
 * within the explosion radius on the ground plane, and stops at three of them. For each one it
 * starts a coroutine that hits the creep, shows an explosion and then, 0.3 seconds later, an ice
 * cube. If no creep qualifies, the behaviour and ability objects are destroyed at once; otherwise
 * each coroutine destroys them once it has placed its cube.
 */
using UnityEngine;
using System.Collections;

public class IcePrison : AbilityBehaviour
{
    public GameObject m_IceCube;
    public ParticleRenderer m_IceExplosion;
    public override void Activate(Ability ability)
    {
        base.Activate(ability);
        
        AceLevelController.EntityFactory.NumAbilitiesUsed++;

        // Hit everyone in the area!
        int hitCount = 0;
        Creep creepCache = null;
        for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; i++)
        {
            creepCache = AceLevelController.EntityFactory.Creeps[i];

            // Height is ignored, so flyers above the blast still count, and creeps whose movement
            // speed is zero or less are passed over.
            if (creepCache.IsDead || creepCache.MovementSpeed <= 0.0f || !Utils.PointInSphereIgnoreHeight(transform.position, ability.m_fExplosionRadius, creepCache.Transform.position))
                continue;

            StartCoroutine(CreateIcePrison(ability, creepCache));

            ++hitCount;

            // The scan stops at the third hit, so creeps later in the list are never checked, even
            // if they are inside the radius.
            if (hitCount >= 3)
                break;
        }

        if (hitCount == 0)
        {
            Destroy(this.gameObject);
            Destroy(ability.gameObject);
        }

        audio.Play();
    }

    IEnumerator CreateIcePrison(Ability ability, Creep creep)
    {
        creep.ReceiveHit(ability.InitialBlastHitData);

        // When the initial hit kills the creep, this coroutine ends here and creates no explosion
        // or cube.
        if (creep.IsDead)
            yield break;

        Vector3 cubPos = creep.Transform.position;
        // Flyers get their effects raised by 1.5 units.
        if (creep.m_bIsFlyer)
            cubPos.y += 1.5f;

        // Explode at the point
        Instantiate(m_IceExplosion, cubPos, creep.Transform.rotation);

        yield return new WaitForSeconds(0.3f);

        // The cube lives for the first status modifier's duration minus the 0.3 seconds already
        // waited; for example, a 3 second duration leaves the cube for 2.7 seconds.
        GameObject iceCube = (GameObject)Instantiate(m_IceCube, cubPos, creep.Transform.rotation);
        iceCube.transform.localScale = creep.transform.localScale;
        // Keep the thing around for a while
        Destroy(iceCube, ((StatusModifier.StatusModifierData)ability.InitialBlastHitData.m_StatusModifiers[0]).m_fDuration - 0.3f);

        // Destroy this behaviour's object
        Destroy(this.gameObject);

        // Destroy the ability
        Destroy(ability.gameObject);
    }
}
