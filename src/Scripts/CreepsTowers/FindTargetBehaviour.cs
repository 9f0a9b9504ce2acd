/*
 * Picks and drops a tower's targets among the factory's creeps on each frame. Update first clears
 * slots whose creep is lost. If the tower has a free slot or is flagged to look for a better
 * target, and is allowed to attack, Update then scans the creep list, and it finally turns the
 * tower toward its first target. Each assignment in the private AquireTarget is paired with a
 * LoseTarget, which keeps CurrentNumTargets and each creep's attacker record in step with the
 * Targets slots.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Tower))]
public class FindTargetBehaviour : MonoBehaviour 
{
	protected Tower m_Tower;
	public bool m_AlwaysTurnTowardsTarget = true;
	
	 
	
	// Use this for initialization
	public virtual void Start()
	{
		m_Tower = GetComponent<Tower>();
		
		if(m_Tower == null)
			Debug.Log("Gameobject " + name + " with FindTargetBehaviour doesn't have a Tower script attached");
	}

	// Update is called once per frame
	void Update () 
	{
		CheckForLostTargets(m_Tower.Targets);
		
		if(!m_Tower.HasMaxNumTargets || m_Tower.CheckForBetterTarget)// Checking for more than one is for towers that can hit more than one creep
		{
			if(m_Tower.IsAllowedToAttack)
			{
				AquireTarget(AceLevelController.EntityFactory.Creeps);
			}
		}
		
		if(m_AlwaysTurnTowardsTarget)
			TurnTowardsTarget();
	}
	
	void TurnTowardsTarget()
	{
		if( m_Tower.Targets[0] != null || m_Tower.SavedTargets[0] != null)
		{
			if(m_Tower.IsAllowedToAttack)
			{
				// TurnTime grows by TurnRate times the frame time, clamped to 0..1: at TurnRate 2
				// and 0.1 s frames it reaches 1 after five frames. It restarts at 0 whenever
				// TurnTowardsTarget returns false, and a saved target takes precedence over
				// Targets[0].
				m_Tower.TurnTime += m_Tower.TurnRate * Time.deltaTime;
				m_Tower.TurnTime = Mathf.Clamp01(m_Tower.TurnTime);
				if(!m_Tower.TurnTowardsTarget(m_Tower.TurnTime, (m_Tower.SavedTargets[0]==null)? m_Tower.Targets[0].Transform.position: m_Tower.SavedTargets[0].Transform.position))
					m_Tower.TurnTime = 0f;
			}
		}
	}
	
	protected virtual bool IsTargetLost(Creep creep)
	{
		return (creep.IsDead || !m_Tower.InAttackRange(creep.Transform.position) || !creep.CanBeAttacked);
	}
	
	protected void CheckForLostTargets(GameUnit[] targets)
	{
		for(int i = 0; i < targets.Length; i++)
		{
			if(targets[i] != null)
			{
				Creep creep = (Creep) targets[i];
				
				if(IsTargetLost(creep))
				{
					LoseTarget(i);
				}
			}
		}
	}
	
	public virtual bool IsCreepTargetable(Creep creep)
	{
		return (m_Tower.InAttackRange(creep.Transform.position) && 
				!AlreadyHasTarget(creep) && 
				!creep.IsDead &&
				creep.CanBeAttacked) ;
	}
	
	protected void AquireTarget(List<Creep> creeps) 
	{
		int nOpenIndex = m_Tower.GetFirstOpenIndex();
		
		// When looking for a better target, the search always writes slot 0 and replaces the
		// current first target.
		if(m_Tower.CheckForBetterTarget)
			nOpenIndex = 0;

		if(nOpenIndex == -1)
			return;

		Creep alreadyAttacked = null;
		
		for (int i = 0; i < creeps.Count; ++i) 
		{
			if(IsCreepTargetable(creeps[i]))
			{
				// Ice towers prefer a creep that no Ice tower is attacking. Failing that, they
				// take the first already-attacked creep and keep checking for a better target, so
				// a free creep can replace it later.
				if(m_Tower.m_Type == Tower.TowerType.Ice)
				{
					if(creeps[i].IsBeingAttackedBy(m_Tower.m_Type))
					{
						if(alreadyAttacked == null)
							alreadyAttacked = creeps[i];
					}
					else 
					{
						m_Tower.TurnTime = 0;
						creeps[i].AddAttacker(m_Tower.m_Type);
						AquireTarget(creeps[i], nOpenIndex, false);
						return;
					}

				}
				else
				{
					AquireTarget(creeps[i], nOpenIndex, false);
					return;
				}
			}
		}

		if(alreadyAttacked != null)
		{
			m_Tower.TurnTime = 0;
			AquireTarget(alreadyAttacked, nOpenIndex, true);
		}
	}
	
	bool AlreadyHasTarget(GameUnit target)
	{
		bool hasTarget = false;
		for (int i = 0 ; i < m_Tower.Targets.Length; ++i) 
		{
			if (m_Tower.Targets[i] == target)
			{
				hasTarget = true;
				break;
			}
		}
		
		return hasTarget;
	}
	
	public void AcquireTarget(Creep target)
	{
		if(!IsTargetLost(target))
		{
			if( m_Tower.Targets[0] != null)
				LoseTarget(0);
			
			AquireTarget(target, 0, false);
		}
	}
	
	void AquireTarget(Creep target, int nTargetIndex, bool bCheckForBetterTarget)
	{
		m_Tower.CheckForBetterTarget = bCheckForBetterTarget;
		
		// An occupied slot is released first, so the count and the creep's attacker record stay
		// balanced.
		if(m_Tower.Targets[nTargetIndex])
			LoseTarget(nTargetIndex);
		
		m_Tower.Targets[nTargetIndex] = target;
		
		m_Tower.CurrentNumTargets++;
	}
	
	protected void LoseTarget(int i)
	{
		if(i < 0 || i >= m_Tower.Targets.Length)
		{
			Debug.Log("LoseTarget bad index: " + i);
		}
		Creep creep = m_Tower.Targets[i] as Creep;
		creep.RemoveAttacker(m_Tower.m_Type);
		
		m_Tower.Targets[i] = null;
		m_Tower.m_Projectiles[i] = null;
		m_Tower.CurrentNumTargets--;
		if(i == 0)
		{
			m_Tower.TurnTime = 0f;
		}
		// Once no targets remain, a Flamethrower tower is told its attack has finished; any other
		// tower clears its Attack animator flag.
		if(!m_Tower.HasAtLeastOneTarget && m_Tower.AttackBehaviour != null)
		{ 
			if(m_Tower.m_Type == Tower.TowerType.Flamethrower)
			{
				m_Tower.AttackBehaviour.OnFinishedAttacking(m_Tower);
			}
			else 
			{
				m_Tower.m_Animator.SetBool("Attack", false);
			}
		}
	}
}
