/*
 * Base projectile that flies toward a GameUnit or a fixed point. An InitProjectile overload
 * records the destination, then Set activates the object, stores the hit data and flags, and
 * either resolves at once (Stetch_to_Target) or aims and, unless Not_Mobile, starts
 * MoveProjectile. MoveProjectile re-aims whenever the target turns or changes speed and moves the
 * projectile each frame. When the elapsed time reaches the estimated flight time, it calls
 * OnReachedDistination, which hits the target, spawns the impact effect, invokes the callback and
 * zeroes the direction. Subclasses extend Set, OnReachedDistination and Fire.
 */
using System.Collections;
using UnityEngine;

public class Projectile : GameEntity
{
	public enum ProjectileType
	{
		Fireball,
		Iceball,
		Poisonball,
		Lightningball,
		
		NUM_PROJECTILE_TYPES
	}

    /// <summary>
    /// Bit values combined into m_ProjectileFlags and tested with Utils.IsFlagOn.
    /// </summary>
    public enum ProjectileFlags
    {
        Stetch_to_Target           = 0x1,          // Stretches to target
        No_Hit                     = 0x2,          // After reaching target no collision will be sent to target
        No_Offset                  = 0x4,
		Not_Mobile				   = 0x8,		   // The projectile doesn't move in the scene
    };

    public float m_fMovementSpeed;
    public ParticleEmitter m_ImpactEffect;

    protected GameUnit m_Target;
    protected GameObject m_Source;

    protected HitData m_HitData;

    protected Vector3 m_Direction = new Vector3();
    /// <summary>
    /// Fixed destination for point shots. GetTargetPosition also returns it whenever m_Target is
    /// null.
    /// </summary>
    protected Vector3 m_OldTargetPosition;
    /// <summary>
    /// Last seen target facing. A change makes MoveProjectile re-aim. It is zero for point shots.
    /// </summary>
    protected Vector3 m_OldTargetForward;
    protected Vector3 m_ShootAtPosition;

    /// <summary>
    /// Estimated flight time from CalculateDirection. Arrival is decided by comparing m_fTimer
    /// against this value, not by distance.
    /// </summary>
    protected float m_fTimeToReachTarget;
    protected float m_fTimer;

    protected uint m_ProjectileFlags;

    /// <summary>
    /// Called after impact with this projectile and m_Target, which is null for point shots.
    /// </summary>
    public delegate void ProjectileCollisionCallBack(Projectile proj, GameUnit objBeingHit);
    protected ProjectileCollisionCallBack m_CollisionCallBack;

    protected bool m_bReachedDestination;

    protected Tower m_Shooter;

    public GameUnit Target
    {
        get { return m_Target; }
        internal set { m_Target = value; }
    }

    public GameObject Source
    {
        get { return m_Source; }
        internal set { m_Source = value; }
    }

    public Vector3 GetTargetPosition()
    {
        if (m_Target != null)
            return m_Target.GetAimingPosition();

        return m_OldTargetPosition;
    }

    public Vector3 GetSpawnPosition
    {
        get { return m_Transform.position; }
    }

    public void SetCollisionCallBack(ProjectileCollisionCallBack cb)
    {
        m_CollisionCallBack = cb;
    }

    public virtual void InitProjectile(HitData hitData, GameObject source, GameUnit target, uint projectileFlags)
    {
        Target = target;
        m_OldTargetPosition = target.Transform.localPosition;
        m_OldTargetForward = target.Transform.forward;

        if (Target == Source)
            Debug.LogError("Projectile target and source are the same!");
        else if (Target == null)
            Debug.LogError("Projectile Target is null");

        Set(hitData, source, projectileFlags);
    }

    /// <summary>
    /// Point-destination overload. With no target, CalculateDirection aims straight at the point
    /// and MoveProjectile never re-aims.
    /// </summary>
    public virtual void InitProjectile(HitData hitData, GameObject source, Vector3 Destination, uint projectileFlags)
    {
        m_OldTargetPosition = Destination;
        m_OldTargetForward = Vector3.zero;
        Set(hitData, source, projectileFlags);
    }

    public virtual void Set(HitData hitData, GameObject source, uint projectileFlags)
    {
        gameObject.SetActive(true);
        m_HitData = hitData;
        Source = source;
        m_ProjectileFlags = projectileFlags;

        m_bReachedDestination = false;

        // Stretched projectiles skip travel entirely and resolve the hit within this call.
        if (Utils.IsFlagOn(m_ProjectileFlags, (uint)ProjectileFlags.Stetch_to_Target))
        {
            OnReachedDistination();
        }
        else
        {
            CalculateDirection();

            // only start the coroutine if it is mobile
            if (!Utils.IsFlagOn(m_ProjectileFlags, (uint)ProjectileFlags.Not_Mobile))
                StartCoroutine(MoveProjectile());
        }
    }

    protected void CalculateDirection()
    {
        if (m_Target != null)
        {
            // Predicts where the target will be from its velocity (forward times movement speed)
            // and aims there. In both branches, m_Direction acts as a velocity, because
            // MoveProjectile adds m_Direction * deltaTime to the position.
            m_ShootAtPosition = Utils.Intercept(GetSpawnPosition, m_fMovementSpeed, GetTargetPosition(), (m_Target.Transform.forward * m_Target.MovementSpeed));
            m_Direction = Utils.ShootAt(GetSpawnPosition, m_ShootAtPosition, m_fMovementSpeed);
        }
        else
        {
            m_ShootAtPosition = GetTargetPosition();
            m_Direction = (GetTargetPosition() - GetSpawnPosition).normalized * m_fMovementSpeed;
        }

        // GetSpawnPosition is the current transform position, so on a re-aim this time is measured
        // from where the projectile is now.
        m_fTimeToReachTarget = Utils.CalcTimeToReachPos(GetSpawnPosition, m_ShootAtPosition, m_fMovementSpeed);
    }

    void OnDrawGizmos()
    {
        if (Source != null)
        {
            Gizmos.DrawLine(Source.transform.position, m_ShootAtPosition);
            Gizmos.DrawRay(Source.transform.position, m_Direction);
        }
    }

    public virtual IEnumerator MoveProjectile()
    {
        while (true)
        {
            if (m_Target)
            {
                // Re-aims only when the target's facing or speed has changed, not every frame.
                if (m_OldTargetForward != m_Target.Transform.forward ||
                    m_Target.ChangedMovementSpeed)
                {
                    m_OldTargetForward = m_Target.Transform.forward;
                    CalculateDirection();
                }
            }

            m_Transform.position += (m_Direction * Time.deltaTime);

            m_fTimer += Time.deltaTime;
            // m_fTimer is reset before resolving, so a reused projectile starts its next flight
            // from zero.
            if (m_fTimer >= m_fTimeToReachTarget)
            {
                m_fTimer = 0;

                OnReachedDistination();

                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual void OnReachedDistination()
    {
        // Set before the hit and the callback, so code running inside them already sees the
        // arrival.
        m_bReachedDestination = true;

        if (m_Target != null)
        {
            DoGameUnitCollision(m_Target);
        }

        if (m_ImpactEffect)
        {
            // The impact effect appears at the target's current aim point. It is destroyed after
            // the emitter's maxEnergy seconds.
            ParticleEmitter impactEffect = (ParticleEmitter)Instantiate(m_ImpactEffect, GetTargetPosition(), Quaternion.identity);
            Destroy(impactEffect.gameObject, impactEffect.maxEnergy);
        }

        if (m_CollisionCallBack != null)
            m_CollisionCallBack.Invoke(this, m_Target);

        m_Direction = Vector3.zero;
    }

    protected void DoGameUnitCollision(GameUnit obj)
    {
        obj.PlaySound(GameUnit.UnitSounds.Impact_SFX);

        // With No_Hit, the impact sound still plays but ReceiveHit is not called.
        if (!Utils.IsFlagOn(m_ProjectileFlags, (uint)ProjectileFlags.No_Hit))
        {
            // Copies the travel velocity into the hit data so the receiver knows the incoming
            // direction.
            m_HitData.m_Direction = m_Direction;
            obj.ReceiveHit(m_HitData);
        }
    }

    protected virtual void Reset()
    {
        m_fTimer = 0;
    }

	/// <summary>
	/// The base version does nothing and returns this projectile unchanged.
	/// </summary>
	public virtual Projectile Fire(Tower attacker, Creep target) { return this; }
}
