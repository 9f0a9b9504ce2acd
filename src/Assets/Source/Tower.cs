/*
 * Drives a tower unit built on GameUnit. Awake sizes the per-target arrays from m_MaxNumTargets,
 * caches its attack and animation behaviours and sets the sell value. InitHitData then builds the
 * hit data for the tower's type. Each AceUpdate advances the attack timer before updating the
 * current behaviour state. When CanAttack holds, Attack runs the base attack and then the
 * animation behaviour. Type-specific upgrades change the slow amount, bounce count or gold output,
 * and lightning hits chain to nearby creeps through BounceAttackProjectileCB. Selection events are
 * forwarded to parent objects by message name.
 */
using UnityEngine;

public class Tower : GameUnit, AceSelectableEntity
{
	public enum TowerType
	{
		Fire,
		Ice,
		Flamethrower,
		Lightning,
		Gold,
		Cannon,
		Beam,
		Aura,
		Sniper,
		NUM_TOWER_TYPES
	}
	
	public TowerType m_Type = TowerType.Fire;
	public int m_MaxNumTargets = 1;			// max # of targets attackable by objects with HitData (for instant attacks)
	
	/// <summary>
	/// Inspector value that the SpecialAttackRange setter later replaces with a grid-unit value.
	/// </summary>
	public float m_fSpecialAttackRange = -1f;
	
	public int m_nNumAttackSfx = 1;
	
	public int m_GoldPriceTag = 10;
	public GameObject m_Shadow;
	
	public float m_AttackFrame = 9.0f;
	public float m_NumAttackFrames = 36.0f;
	
	public float m_CreepSpeedModifier = 1.0f;
	
	public const int MaxLevel = 2;
	
	public const float ScaleTime = 0.5f;
	/// <summary>
	/// Static, so every tower shares one table, indexed by level from 0 to MaxLevel; each Awake
	/// refills it with the same values.
	/// </summary>
	private static Vector3[] LevelScale = new Vector3[MaxLevel+1];
	
	public string m_LocalizedNameKey = string.Empty;
	public string m_LocalizedDescriptionKey = string.Empty;
	
	protected GameUnit[] m_Targets = null;			// used for syncing the animations
	protected GameUnit[] m_SavedTargets = null;		// used to store the targets, so that we can check against them when the attack animation has been completed
	
	/// <summary>
	/// One slot per possible target, sized in Awake to m_MaxNumTargets.
	/// </summary>
	public SpriteProjectile[] m_Projectiles = null;
	
	protected GameObject m_DragonMesh = null;
	protected GameObject[] m_Wings = new GameObject[2];
	
	protected int m_CurrentNumTargets;					// the number of targets this Tower currently has
	/// <summary>
	/// Bounces after the first hit; BounceAttackProjectileCB stops once this many bounces have
	/// landed.
	/// </summary>
	protected int m_NumTargetJumps;						// the number of extra targets that an instant attack can hit
	
	protected bool m_bCheckForBetterTarget;				// whether or not to check for a target with higher health
	protected bool m_bShootsAtTargets = true;
	protected bool m_bJustUpgraded;
	protected bool m_bCurrentlyAttacking;
	
	protected float m_fScaleTimer;
	
	protected Projectile m_NormalAttackScript;
	public Projectile.ProjectileCollisionCallBack m_HitTargetCallBack;
	
	public SoundBank.Sounds m_AttackSfx;
	
	public GameObject m_AttackArea;
	public ParticleSystem m_GotStunnedEffect;
	
	protected GameObject m_Horns;
	
	protected float m_fAttackAnimLength;
	
	protected AttackBehaviour m_AttackBehaviour;
	protected AnimationBehaviour m_AnimationBehaviour;
	
	#region Properties
	public float SpecialAttackRange
	{
		get
		{
			return m_fSpecialAttackRange;
		}
		set
		{
			// 0.5 is added before the conversion, so each assignment of an already-converted value
			// converts it again.
			m_fSpecialAttackRange = Utils.ConvertToGridUnits(value + 0.5f);
		}
	}
	
	public float AttackKeyframeLength
	{
		get
		{
			// The attack keyframe as a fraction of the clip, divided by animator speed: frame 9 of
			// 36 gives 0.25 at speed 1 and 0.5 at speed 0.5. An animator speed of 0 yields float
			// infinity.
			return (m_AttackFrame / m_NumAttackFrames) / m_Animator.speed;
		}
	}
	
	public GameUnit[] Targets
	{
		get
		{
			return m_Targets;
		}
	}
	
	public GameUnit[] SavedTargets
	{
		get
		{
			return m_SavedTargets;
		}
	}
	
	public bool CheckForBetterTarget
	{
		get
		{
			return m_bCheckForBetterTarget;
		}
		set
		{
			m_bCheckForBetterTarget = value;
		}
	}
	
	public int CurrentNumTargets
	{
		get
		{
			return m_CurrentNumTargets;
		}
		set
		{
			m_CurrentNumTargets = value;
		}
	}
	
	public AttackBehaviour AttackBehaviour
	{
		get
		{
			return m_AttackBehaviour;
		}
	}
	#endregion
	
	protected override void Awake()
	{
		// A negative inspector value becomes positive here, so the arrays below are never given a
		// negative size; a value of 0 gives empty arrays.
		m_MaxNumTargets = Mathf.Abs(m_MaxNumTargets);
		
		m_Targets = new GameUnit[m_MaxNumTargets];
		m_SavedTargets = new GameUnit[m_MaxNumTargets];
		m_Projectiles = new SpriteProjectile[m_MaxNumTargets];
		
		m_CurrentBehaviorState = new AttackingBehaviorState();
		
		m_AttackBehaviour = GetComponent<AttackBehaviour>();
		m_AnimationBehaviour = GetComponent<AnimationBehaviour>();
		
		LevelScale[0] = new Vector3(0.7f, 0.7f, 0.7f);
		LevelScale[1] = new Vector3(0.85f, 0.85f, 0.85f);
		LevelScale[2] = Vector3.one;
		
		// The sell value is 80 percent of the price, truncated: a price of 13 gives 10.4, stored
		// as 10.
		MoneyValue = (int) ( GameDefines.GetTowerPrice(m_Type) * 0.8f);
		
		InitAll();
	}
	
	// This is called in the keyframe Event for Melee animations
	public void FinishedAttackAnimation()
	{
		// Only the saved targets are cleared; m_Targets keeps its entries.
		for (int i = 0; i < m_SavedTargets.Length; i++)
		{
			m_SavedTargets[i] = null;
		}
	}
	
	public override void Start()
	{
		TurnRate = 2.0f;
		m_bIsRangedAttacker = true;
		m_fAttackTimer = AttackSpeed;
		PlayAnimation(IdleAnimName);
		
		if (m_AttackArea)
		{
			// Keeps the trigger sphere's radius equal to AttackRange. m_AttackArea must carry a
			// SphereCollider, otherwise GetComponent returns null and this line throws.
			m_AttackArea.GetComponent<SphereCollider>().radius = AttackRange;
		}
	}
	
	protected override void InitRanges()
	{
		base.InitRanges();
		// Assigning the property to itself routes the inspector value through the setter's +0.5
		// and grid conversion after the base ranges are set.
		SpecialAttackRange = SpecialAttackRange;
	}
	
	protected override void InitHitData()
	{
		// Only slot 0 is filled for every type; slot 1 stays null.
		m_HitData = new HitData[2];
		switch (m_Type)
		{
		case TowerType.Ice:
			{
				m_HitData[0] = new HitData(HitData.HitType.Ice, HitData.HitSource.Projectile, Damage, 0.0f, true);
				
				// Ice hits carry a 2-second, non-buff movement-speed modifier whose value comes
				// from m_CreepSpeedModifier.
				StatusModifier.StatusModifierData modifierData = new StatusModifier.StatusModifierData(StatusModifier.ModifierType.Movement_Speed, false);
				modifierData.m_Modifiers = new GameUnitData();
				modifierData.m_fDuration = 2.0f;
				modifierData.m_Modifiers.m_fMovementSpeed = m_CreepSpeedModifier;
				modifierData.m_bIsBuff = false;
				
				m_HitData[0].AddStatusModifierData(modifierData);
			}
			break;
		case TowerType.Flamethrower:
			m_HitData[0] = new HitData(HitData.HitType.Fire, HitData.HitSource.Persistent, Damage, 0.0f, true);
			break;
		case TowerType.Lightning:
			m_HitData[0] = new HitData(HitData.HitType.Lightning, HitData.HitSource.Projectile, Damage, 0.0f, false);
			// Lightning starts with one bounce and installs the chaining callback; no other type
			// sets a collision callback here.
			m_NumTargetJumps = 1;
			m_HitTargetCallBack = BounceAttackProjectileCB;
			break;
		case TowerType.Beam:
			m_HitData[0] = new HitData(HitData.HitType.Lightning, HitData.HitSource.Projectile, Damage, 0.0f, false);
			break;
		case TowerType.Cannon:
			m_HitData[0] = new HitData(HitData.HitType.Physical, HitData.HitSource.Projectile, Damage, 0.0f, false);
			break;
		// Fire, Gold, Aura and Sniper towers all use this fire projectile hit.
		default:
			m_HitData[0] = new HitData(HitData.HitType.Fire, HitData.HitSource.Projectile, Damage, 0.0f, false);
			break;
		}
	}
	
	#region properties
	public int MaxNumTargets
	{
		get
		{
			return m_MaxNumTargets;
		}
	}
	
	public bool RangedAttacker
	{
		get
		{
			return m_bIsRangedAttacker;
		}
		
		set
		{
			m_bIsRangedAttacker = value;
		}
	}
	#endregion
	
	public override void PlaySound(UnitSounds sound)
	{
		AudioClip aclip = null;
		
		// Any sound other than Attack_SFX, including Eat_SFX, leaves the index at 0, so sound 0 is
		// played.
		int iSound = 0;
		
		if (sound == UnitSounds.Eat_SFX)
		{
			// do nothing
		}
		else if (sound == UnitSounds.Attack_SFX)
		{
			// Picks one of m_nNumAttackSfx consecutive bank entries starting at m_AttackSfx. The
			// integer Range excludes its maximum, so 20 with a count of 3 gives 20, 21 or 22.
			iSound = (int)m_AttackSfx + Random.Range(0, m_nNumAttackSfx);
		}
		
		aclip = AceLevelController.Sounds.GetSound((SoundBank.Sounds)iSound);
		
		AceSound.PlayOneShot(m_AudioSource, aclip, true);
	}
	
	public void ShowWingsAndHorns(bool show)
	{
		// Every wing entry and m_Horns must be assigned before this is called, or it throws.
		for (int i = 0; i < m_Wings.Length; i++)
		{
			m_Wings[i].SetActive(show);
		}
		m_Horns.SetActive(show);
	}
	
	public override void Stun(float stunLength)
	{
		base.Stun(stunLength);
		if (m_AttackBehaviour != null)
		{
			// Tells the attack behaviour that this attack has ended, so a stun interrupts an
			// attack in progress.
			m_AttackBehaviour.OnFinishedAttacking(this);
		}
		ParticleSystem go = (ParticleSystem) Instantiate(m_GotStunnedEffect, m_HaloNode.transform.position, Quaternion.identity);
		// The effect object is destroyed after stunLength, so it lasts exactly as long as the
		// stun.
		Destroy(go.gameObject, stunLength);
	}
	
	private void Destruct(float stunLength)
	{
		Stun(stunLength);
	}
	
	private void IceDragonUpgrade(GameUnit unit)
	{
		HitData hd = GetHitData(AttackTypes.Ranged);
		for (int j = 0; j < hd.m_StatusModifiers.Count; j++)
		{
			StatusModifier.StatusModifierData smd = (StatusModifier.StatusModifierData) hd.m_StatusModifiers[j];
			if (smd.m_Type == StatusModifier.ModifierType.Movement_Speed)
			{
				// Raises each movement-speed modifier in the ranged hit data in place: 0.5 becomes
				// 0.575 after one upgrade.
				smd.m_Modifiers.m_fMovementSpeed += 0.075f;
			}
		}
	}
	
	private void LightningDragonUpgrade(GameUnit unit)
	{
		// Each upgrade adds one bounce: the Lightning default of 1 becomes 2.
		m_NumTargetJumps++;
	}
	
	private void GoldDragonUpgrade(GameUnit unit)
	{
		CurrencyGenerator cg = GetComponent<CurrencyGenerator>();
		// Without a CurrencyGenerator this upgrade does nothing.
		if (cg != null)
		{
			cg.m_GoldGenerated += 2;
			cg.UpdateFloatingText();
		}
	}
	
	public void Upgrade()
	{
		GameUnitUpgrader gup = GetComponent<GameUnitUpgrader>();
		// Throws if no GameUnitUpgrader component is attached.
		gup.Upgrade(this);
	}
	
	public override void AceUpdate()
	{
		m_fAttackTimer += Time.deltaTime;
		UpdateCurrentState();
	}
	
	private void UpdateScale()
	{
		m_fScaleTimer += Time.deltaTime;
		m_fScaleTimer = Mathf.Clamp(m_fScaleTimer, 0.0f, ScaleTime);
		
		// Blends from the previous level's scale to the current one over ScaleTime. Example: a
		// quarter second into reaching level 1 gives t = 0.5, a scale of 0.775. m_Level must be 1
		// or 2 for both indices to be valid.
		transform.localScale = Vector3.Lerp(LevelScale[m_Level-1], LevelScale[m_Level], m_fScaleTimer / ScaleTime);
		
		if (m_fScaleTimer >= ScaleTime)
		{
			// Reaching the end resets the timer and clears the just-upgraded flag, so the blend
			// runs once per upgrade.
			m_fScaleTimer = 0.0f;
			m_bJustUpgraded = false;
		}
	}
	
	#region Selectable Interface
	public void SelectionUpdate()
	{
		// Messages go to this object and its parents; any receiver with the matching method name
		// handles them.
		SendMessageUpwards("OnUpdateTowerMenuPos");
	}
	
	public void Select(Ray pickRay, RaycastHit hit)
	{
		SendMessageUpwards("OnShowTowerMenu", this);
	}
	
	public void UnSelect()
	{
		SendMessageUpwards("ClearSelection");
	}
	
	public void OnStartedMouseInputSequence()
	{
	}
	
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	#endregion
	
	public override bool CanAttack()
	{
		bool bCanAttack = false;
		// All three conditions must hold: the timer is ready, at least one target is held and
		// attacking is not disabled.
		if (AttackTimerReady() && HasAtLeastOneTarget && m_CanAttack)
		{
			bCanAttack = true;
		}
		
		return bCanAttack;
	}
	
	public override void Attack()
	{
		base.Attack();
		m_AnimationBehaviour.Animate(m_Animator);
	}
	
	public virtual void ReleaseProjectiles()
	{
		for (int i = 0; i < m_Projectiles.Length; i++)
		{
			// Unused target slots are skipped.
			if (m_Projectiles[i] != null)
			{
				m_Projectiles[i].Release();
			}
		}
	}
	
	public bool HasMaxNumTargets
	{
		get
		{
			// Equality test only, so it is true only while the count exactly matches the array
			// size.
			return (m_CurrentNumTargets == m_MaxNumTargets);
		}
	}
	
	public bool HasAtLeastOneTarget
	{
		get
		{
			return (m_CurrentNumTargets > 0);
		}
	}
	
	public int GetFirstOpenIndex()
	{
		int nFirstOpenIndex = 0;
		
		for (int i = 0; i < m_Targets.Length; i++)
		{
			if (m_Targets[i] == null)
			{
				nFirstOpenIndex = i;
				break;
			}
		}
		
		// Returns 0 both when slot 0 is free and when every slot is full, so callers must check
		// HasMaxNumTargets first.
		return nFirstOpenIndex;
	}
	
	private void BounceAttackProjectileCB(Projectile proj, GameUnit objBeingHit)
	{
		if(Transform == null || objBeingHit == null || objBeingHit.Transform == null)
			return;

		
		Creep cr = null;
		int iNumJumps = 0;
		
		// A non-colliding, stationary sprite is placed 85 percent of the way from the tower to the
		// struck target, purely as a visual.
		SpriteProjectile spr = AceLevelController.EntityFactory.CreateSpriteProjectile((Utils.LerpVector(Transform.position, objBeingHit.GetAimingPosition(), 0.85f)), Quaternion.identity, gameObject, objBeingHit, m_HitData[0], (uint)(Projectile.ProjectileFlags.No_Hit | Projectile.ProjectileFlags.Not_Mobile), null);
		spr.SetCollisionCallBack(null);
		
		float origDamage = m_HitData[0].m_fDamage;
		
		// Creeps are taken in list order, not by distance. Each hit creep becomes the new centre,
		// so the chain moves outward, but only creeps later in the list can still be picked.
		for (int i = 0; i < AceLevelController.EntityFactory.Creeps.Count; i++)
		{
			cr = AceLevelController.EntityFactory.Creeps[i];
			if (cr != objBeingHit && (!cr.IsDead) && Utils.CloseEnoughToPos(objBeingHit.Transform.position, cr.Transform.position, 16.0f, false))
			{
				// Each bounce deals half the original damage and does not compound: an original 40
				// gives 20 per bounce.
				m_HitData[0].m_fDamage = (origDamage * 0.5f);
				cr.ReceiveHit(m_HitData[0]);
				objBeingHit = cr;
				// Damage is zeroed while the visual projectile is created with the shared hit
				// data, and restored after the loop.
				m_HitData[0].m_fDamage = 0.0f;
				
				spr = AceLevelController.EntityFactory.CreateSpriteProjectile(cr.GetAimingPosition(), cr.Transform.rotation, gameObject, cr, m_HitData[0], (uint)(Projectile.ProjectileFlags.No_Hit | Projectile.ProjectileFlags.Not_Mobile), null);
				spr.SetCollisionCallBack(null);
				
				// The count is checked after the hit, so at least one bounce lands if any creep
				// qualifies, even when m_NumTargetJumps is 0.
				if ( (++iNumJumps) >= m_NumTargetJumps)
				{
					break;
				}
			}
		}
		
		m_HitData[0].m_fDamage = origDamage;
	}
}
