/*
 * Damages continuously. Once CanAttack sets the attacking flag, each AceUpdate adds up time and,
 * every PersistantAttackInterval seconds, hits every creep that is inside the attack range and
 * between the two side transforms that bound a cone. When attacking stops or targets run out, the
 * flag clears and a coroutine shrinks the beam projectile to zero length. After that the attack
 * animation is re-enabled and the projectile is released. While shrinking, the coroutine switches
 * to growing the beam again if a target reappears.
 */
using System.Collections;
using UnityEngine;

public class PersistantAttackTower : Tower
{
	private bool m_bWasAttacking = false;
	private float m_fAttackIntervalTimer = 0.0f;
	private float ProjectileGrowTimer = 0.25f;
	
	private SpriteProjectile m_Projectile = null;

	private Transform m_LeftSide;
	private Transform m_RightSide;

	public float m_fConeAngle = 0.0f;

	public override void Start ()
	{
		base.Start ();

		m_LeftSide = Transform.FindChild( "Left Side" );
		m_RightSide = Transform.FindChild( "Right Side" );

		// The two edges are rotated in opposite directions by m_fConeAngle, so they spread apart
		// symmetrically around the tower's facing.
		m_LeftSide.forward = Utils.RotateVector( Utils.Axis.Y_Axis, m_fConeAngle, m_LeftSide.forward, true );
		m_RightSide.forward = Utils.RotateVector( Utils.Axis.Y_Axis, -m_fConeAngle, m_RightSide.forward, true );
	}


	public override void AceUpdate()
	{
		base.AceUpdate();
		
		if (m_bCurrentlyAttacking && HasAtLeastOneTarget)
		{
			m_fAttackIntervalTimer += Time.deltaTime;
			// The timer is reset rather than reduced, so any time beyond the interval is dropped.
			if (m_fAttackIntervalTimer >= PersistantAttackInterval)
			{
				m_fAttackIntervalTimer = 0.0f;
				
				Creep creepCache = null;
				for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; ++i)
				{
					creepCache = AceLevelController.EntityFactory.Creeps[i];
					// A creep must be inside the range circle, on the right-hand side of the left
					// edge and on the left-hand side of the right edge; creeps exactly on an edge
					// count.
					if (Utils.PointInCircle( Transform.position, AttackRange, creepCache.Transform.position ) && 
						Vector3.Dot ( creepCache.Transform.position - m_LeftSide.position, m_LeftSide.right ) >= 0.0f &&
					    Vector3.Dot ( creepCache.Transform.position - m_RightSide.position, -m_RightSide.right ) >= 0.0f )
					{
						// The shared ranged hit data is given the tower's forward direction before
						// each hit.
						GetHitData( GameUnit.AttackTypes.Ranged ).m_Direction = m_Transform.forward;

						creepCache.ReceiveHit( GetHitData( GameUnit.AttackTypes.Ranged ) );
					}
				}
			}
			
			// This remembers that an attack happened, so the shrink below starts only once after
			// attacking ends.
			m_bWasAttacking = true;
		}
		else
		{
			m_bCurrentlyAttacking = false;
			if( m_Projectile != null && m_bWasAttacking )
			{
				m_bWasAttacking = false;
				StopCoroutine("LerpProjectile");
				StartCoroutine( LerpProjectile(0.0f, ProjectileGrowTimer) );
			}
		}
	}

	public override bool CanAttack ()
	{
		bool retValue = base.CanAttack ();
		
		// Returns true only on the change into attacking; while already attacking it returns
		// false.
		if (retValue && !m_bCurrentlyAttacking)
		{
			m_bCurrentlyAttacking = true;
			return true;
		}
		
		return false;
	}

#region animationfunctions
    /// <summary>
    /// length is the target beam height and t the duration; a length of 0 means shrinking.
    /// </summary>
    private IEnumerator LerpProjectile(float length, float t)
	{
		float startingSize = m_Projectile.Sprite.Height;
		float fTimer = 0.0f;
		
		while (true)
		{
			// While shrinking, a target appearing starts a grow toward AttackRange instead.
			if (HasAtLeastOneTarget && length == 0.0f)
			{
				StopCoroutine("LerpProjectile");
				StartCoroutine( LerpProjectile( AttackRange, ProjectileGrowTimer ) );
				yield break;
			}
			
			if (m_Projectile == null)
				yield break;
			
			// The height follows fTimer / t; for example, with t = 0.25, after 0.125 seconds the
			// beam is halfway between its start and target height.
			m_Projectile.Sprite.SetWidthHeight(m_Projectile.Sprite.Width, Mathf.Lerp(startingSize, length, fTimer / t));
			
			// The centre is placed half the height along the node's forward direction, so the
			// beam's near end stays at the projectile node.
			m_Projectile.Transform.position = m_ProjectileNode.position + m_ProjectileNode.transform.forward * m_Projectile.Sprite.Height * 0.5f;
			
			if (fTimer >= t)
				break;
			
			fTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// The animation is re-enabled and the projectile released only after a full shrink, never
		// after a grow.
		if (length <= 0.0f)
		{	
			m_Animation[AttackAnimName].enabled = true;
			ReleaseProjectiles();
		}
	}
	
	public override void ReleaseProjectiles ()
	{
		if (m_Projectile != null)
		{
			StopCoroutine("LerpProjectile");
			m_Projectile.Release();
			m_Projectile = null;
		}
	}
#endregion
}
