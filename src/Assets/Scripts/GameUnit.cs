/*
 * Holds a unit's stat bundle with field-by-field arithmetic, the payload one attack carries, and
 * an abstract unit that runs its per-frame behaviour through swappable state objects. GameUnit
 * exposes its stats as properties over one shared GameUnitData and converts ranges and speeds
 * through Utils as they are set. AceUpdate advances the attack timer, then hands control to the
 * current state. That state ticks status modifiers and then idles, paths, attacks, sinks or
 * destroys the unit. A state's entry work runs in its constructor, and its exit work runs in
 * LeaveState, which ChangeState calls before installing the next state. GameUnitModifier adds an
 * attack-speed offset to units and takes it back when destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GameUnitData
{
    public float m_fDamage;
    public float m_fAttackRange;
    public float m_fMinAttackRange;
    public float m_fMovementSpeed;   //assuming size/sec
    public float m_fAttackSpeed;
    public float m_fHealth;
    public float m_fMaxHealth;
    public float m_fEnergy;
    public float m_fMaxEnergy;
    public float m_fChanceToBeCrit;
    public float m_fIncomingCritModifier;
    public float m_fPersistantAttackInterval;

    /// <summary>
    /// One slot per HitType, indexed by (int)HitType. The field initializer gives every instance
    /// its own array, so copies never share it.
    /// </summary>
    public float[] m_Resitances = new float[(int) HitData.HitType.NUM_HIT_TYPES];

    public int m_MoneyValue;
    public int m_ScoreValue;

    //construction
    public GameUnitData() { }
    /// <summary>
    /// Set copies eleven of the values. The three scalars it leaves out and each resistance are
    /// copied separately after it. otherData's resistance array must hold at least NUM_HIT_TYPES
    /// entries, or the loop throws.
    /// </summary>
    public GameUnitData( GameUnitData otherData )
    {
        Set( otherData.m_fDamage, otherData.m_fAttackRange,
		     otherData.m_fMinAttackRange,
        otherData.m_fMovementSpeed, otherData.m_fAttackSpeed,
        otherData.m_fHealth, otherData.m_fMaxHealth,
        otherData.m_fEnergy, otherData.m_fMaxEnergy,
        otherData.m_fChanceToBeCrit,
        otherData.m_fIncomingCritModifier );
        m_fPersistantAttackInterval = otherData.m_fPersistantAttackInterval;
        m_MoneyValue = otherData.m_MoneyValue;
        m_ScoreValue = otherData.m_ScoreValue;
        for (int i = 0; i < (int)HitData.HitType.NUM_HIT_TYPES; ++i)
            m_Resitances[i] = otherData.m_Resitances[i];
    }

    /// <summary>
    /// Leaves the persistent interval, money, score and resistances at their defaults: zero, and an
    /// all-zero resistance array.
    /// </summary>
    public GameUnitData( float fDamage, float fAttackRange,
		     float fMinAttackRange,
                         float fMovementSpeed, float fAttackSpeed, 
                         float fHealth, float fMaxHealth,
                         float fEnergy, float fMaxEnergy, 
                         float fChanceToBeCrit, float fIncomingCritModifier)
    {
        Set( fDamage, fAttackRange, fMinAttackRange, fMovementSpeed, fAttackSpeed, fHealth, fMaxHealth,
	     fEnergy, fMaxEnergy, fChanceToBeCrit, fIncomingCritModifier );
    }
    //set data
    public void Set( float fDamage, float fAttackRange,
		     float  fMinAttackRange,
		     float fMovementSpeed, float fAttackSpeed,
		      float fHealth, float fMaxHealth,
		      float fEnergy, float fMaxEnergy, float fChanceToBeCrit, float fIncomingCritModifier )
    {
        m_fDamage = fDamage;
        m_fAttackRange = fAttackRange;
	m_fMinAttackRange = fMinAttackRange;
        m_fMovementSpeed = fMovementSpeed;
        m_fAttackSpeed = fAttackSpeed;
        m_fHealth = fHealth;
        m_fMaxHealth = fMaxHealth;
        m_fEnergy = fEnergy;
        m_fMaxEnergy = fMaxEnergy;
        m_fChanceToBeCrit = fChanceToBeCrit;
        m_fIncomingCritModifier = fIncomingCritModifier;
    }

    /// <summary>
    /// Goes through the eleven-value Set only, so this instance keeps its own persistent interval,
    /// money value, score value and resistances.
    /// </summary>
    public void Set( GameUnitData otherData )
    {
        Set( otherData.m_fDamage, otherData.m_fAttackRange,
		     otherData.m_fMinAttackRange,
                     otherData.m_fMovementSpeed, otherData.m_fAttackSpeed,
                     otherData.m_fHealth, otherData.m_fMaxHealth,
                     otherData.m_fEnergy, otherData.m_fMaxEnergy, otherData.m_fChanceToBeCrit,
                     otherData.m_fIncomingCritModifier );
    }

    // Operations
    public static GameUnitData operator+ ( GameUnitData unitParams1, GameUnitData unitParams2  )
    {
        // Builds a fresh instance and sums every field, resistances included, so neither operand
        // is changed. For example, damage 10 plus damage 5 gives 15.
        GameUnitData retVal = new GameUnitData();
        retVal.m_fDamage = unitParams1.m_fDamage + unitParams2.m_fDamage;
        retVal.m_fAttackRange = unitParams1.m_fAttackRange + unitParams2.m_fAttackRange;
	 retVal.m_fMinAttackRange = unitParams1.m_fMinAttackRange + unitParams2.m_fMinAttackRange;
        retVal.m_fMovementSpeed = unitParams1.m_fMovementSpeed + unitParams2.m_fMovementSpeed;
        retVal.m_fAttackSpeed = unitParams1.m_fAttackSpeed + unitParams2.m_fAttackSpeed;
        retVal.m_fHealth = unitParams1.m_fHealth + unitParams2.m_fHealth;
        retVal.m_fMaxHealth = unitParams1.m_fMaxHealth + unitParams2.m_fMaxHealth;
         retVal.m_fEnergy = unitParams1.m_fEnergy + unitParams2.m_fEnergy;
        retVal.m_fMaxEnergy = unitParams1.m_fMaxEnergy + unitParams2.m_fMaxEnergy;
        retVal.m_fChanceToBeCrit = unitParams1.m_fChanceToBeCrit + unitParams2.m_fChanceToBeCrit;
        retVal.m_fIncomingCritModifier = unitParams1.m_fIncomingCritModifier + unitParams2.m_fIncomingCritModifier;
        retVal.m_fPersistantAttackInterval = unitParams1.m_fPersistantAttackInterval + unitParams2.m_fPersistantAttackInterval;

        retVal.m_MoneyValue = unitParams1.m_MoneyValue + unitParams2.m_MoneyValue;
        retVal.m_ScoreValue = unitParams1.m_ScoreValue + unitParams2.m_ScoreValue;

        for (int i = 0; i < (int)HitData.HitType.NUM_HIT_TYPES; ++i)
           retVal.m_Resitances[i] = unitParams1.m_Resitances[i] + unitParams2.m_Resitances[i];
        
        return retVal;
    }

    public static GameUnitData operator -( GameUnitData unitParams1, GameUnitData unitParams2  )
    {
        // Field-by-field difference into a fresh instance. For example, health 100 minus 30 gives
        // 70, and results can go negative because nothing is clamped.
        GameUnitData retVal = new GameUnitData();
        retVal.m_fDamage = unitParams1.m_fDamage - unitParams2.m_fDamage;
        retVal.m_fAttackRange = unitParams1.m_fAttackRange - unitParams2.m_fAttackRange;
	retVal.m_fMinAttackRange = unitParams1.m_fMinAttackRange - unitParams2.m_fMinAttackRange;
        retVal.m_fMovementSpeed = unitParams1.m_fMovementSpeed - unitParams2.m_fMovementSpeed;
        retVal.m_fAttackSpeed = unitParams1.m_fAttackSpeed - unitParams2.m_fAttackSpeed;
        retVal.m_fHealth = unitParams1.m_fHealth - unitParams2.m_fHealth;
        retVal.m_fMaxHealth = unitParams1.m_fMaxHealth - unitParams2.m_fMaxHealth;
         retVal.m_fEnergy = unitParams1.m_fEnergy - unitParams2.m_fEnergy;
        retVal.m_fMaxEnergy = unitParams1.m_fMaxEnergy - unitParams2.m_fMaxEnergy;
        retVal.m_fChanceToBeCrit = unitParams1.m_fChanceToBeCrit - unitParams2.m_fChanceToBeCrit;
        retVal.m_fIncomingCritModifier = unitParams1.m_fIncomingCritModifier - unitParams2.m_fIncomingCritModifier;
        retVal.m_fPersistantAttackInterval = unitParams1.m_fPersistantAttackInterval - unitParams2.m_fPersistantAttackInterval;

        retVal.m_MoneyValue = unitParams1.m_MoneyValue - unitParams2.m_MoneyValue;
        retVal.m_ScoreValue = unitParams1.m_ScoreValue - unitParams2.m_ScoreValue;

        for (int i = 0; i < (int)HitData.HitType.NUM_HIT_TYPES; ++i)
            retVal.m_Resitances[i] = unitParams1.m_Resitances[i] - unitParams2.m_Resitances[i];
        
        return retVal;
    }

    public static GameUnitData operator *( GameUnitData unitParams, float modifier )
    {
        // Scales every field, resistances included, into a fresh instance and leaves the source
        // untouched.
        GameUnitData retVal = new GameUnitData();
        retVal.m_fDamage = unitParams.m_fDamage * modifier;
        retVal.m_fAttackRange = unitParams.m_fAttackRange * modifier;
	 retVal.m_fMinAttackRange = unitParams.m_fMinAttackRange * modifier;
        retVal.m_fMovementSpeed = unitParams.m_fMovementSpeed * modifier;
        retVal.m_fAttackSpeed = unitParams.m_fAttackSpeed * modifier;
        retVal.m_fHealth = unitParams.m_fHealth * modifier;
        retVal.m_fMaxHealth = unitParams.m_fMaxHealth * modifier;
        retVal.m_fEnergy = unitParams.m_fEnergy * modifier;
        retVal.m_fMaxEnergy = unitParams.m_fMaxEnergy * modifier;
        retVal.m_fChanceToBeCrit = unitParams.m_fChanceToBeCrit * modifier;
        retVal.m_fIncomingCritModifier = unitParams.m_fIncomingCritModifier * modifier;
        retVal.m_fPersistantAttackInterval = unitParams.m_fPersistantAttackInterval * modifier;

        // The two integer fields are scaled as floats and then truncated toward zero. A money
        // value of 25 times 0.5 gives 12.5, stored as 12.
        retVal.m_MoneyValue = (int)(unitParams.m_MoneyValue * modifier);
        retVal.m_ScoreValue = (int)(unitParams.m_ScoreValue * modifier);

        for (int i = 0; i < (int)HitData.HitType.NUM_HIT_TYPES; ++i)
            retVal.m_Resitances[i] = unitParams.m_Resitances[i] * modifier;

        
        return retVal;
    }

}


/// <summary>
/// This class contains all of the state information dealing with how much damage an attack should do.
/// It is used when there is an attack, and used when status modifiers are calculated.
/// </summary>
/// 
/// 
/// HitDatas should not be subclassed because they are usually used only within a subclass, so we can not
/// have a list of them.  However, HitDatas may be contained around in a list of HitData situation, so if
/// that object needs to do more things, like show animations on being hit, then it should be subclassed responsible for putting
/// HitDatas together.
[System.Serializable]
public class HitData
{
    /// <summary>
    /// NUM_HIT_TYPES is a count, not a real type. It sizes the resistance arrays and bounds every
    /// loop over them, so any new type must go before it.
    /// </summary>
    public enum HitType
    {
        Fire,
        Ice,
        Physical,
        Lightning,
        Slow,
        NUM_HIT_TYPES
    };

    /// <summary>
    /// NUM_HIT_SOURCES is a count sentinel after the three real sources.
    /// </summary>
    public enum HitSource
    {
        Projectile = 0, //normal attack from a building
        Ability,
        Persistent,
        NUM_HIT_SOURCES
    };
    public HitType m_HitType;
    public HitSource m_HitSource;
    public float m_fDamage;

    public float m_fEnergy;    //any bonus energy gotton from the source

    /// <summary>
    /// Stays null unless the constructor is asked for a list or AddStatusModifierData is called.
    /// Readers must check for null first.
    /// </summary>
    public ArrayList m_StatusModifiers;

    public string m_SpriteProjAnimName = "p_fire_shot";
    public string m_SpriteImpactAnimName = "p_fire_proj";

    public Ability.AbilityType m_AbilityType = Ability.AbilityType.None;

    public bool m_bIgnoreResistances = false;

    public Vector3 m_Direction;

    //constructors
    public HitData( HitType hitType, HitSource hitSource, float fDamage, float fEnergy, bool bHasStatusModifiers )
    {
        // With bHasStatusModifiers false, no list is made here. AddStatusModifierData creates one
        // later if needed.
        if (bHasStatusModifiers)
        {
            m_StatusModifiers = new ArrayList();
        }

        Set( hitType, hitSource, fDamage, fEnergy);
    }


    //in-class methods
    public void Set( HitType hitType, HitSource hitSource, float fDamage, float fEnergy)
    {
        m_HitType = hitType;
        m_HitSource = hitSource;
        m_fDamage = fDamage;
        m_fEnergy = fEnergy;
    }

    /// <summary>
    /// Creates the list on first use, even when modifier is null. A null modifier is then ignored
    /// and nothing is added.
    /// </summary>
    public void AddStatusModifierData(StatusModifier.StatusModifierData modifier) 
    {
        if (m_StatusModifiers == null)
            m_StatusModifiers = new ArrayList();

        if (modifier != null)
            m_StatusModifiers.Add(modifier);
    }
}

/// <summary>
/// This class is the base class of all the things that are enemies and can move (ie, our dragons!)
/// </summary>
/// 
public abstract class GameUnit : GameEntity
{
	/// <summary>
	/// Passed to PlaySound, which does nothing in this class, so each sound only plays where a
	/// subclass overrides it.
	/// </summary>
	public enum UnitSounds
	{
		Death_SFX,
		Attack_SFX,
		Special_Attack_SFX,
		Impact_SFX,
		Eat_SFX,
		Block_SFX
	}
    /// <summary>
    /// NUM_ATTACK_TYPES sizes m_HitData, and GetHitData indexes that array with the enum value.
    /// Passing NUM_ATTACK_TYPES itself would run past the end.
    /// </summary>
    public enum AttackTypes
    {
        Ranged = 0,
        Melee,
        Special,
        NUM_ATTACK_TYPES
    }

    // used like a bit field, hence powers of 2
    public enum Buffs
    {
        // Unit Buffs
        Haste = 1,
        Invincible = 2,
        Invisible = 4,

        // World Buffs
        Master_Present = 8,
    }
    /// <summary>
    /// Also treated as bit flags. AddStatusModifier and RemoveStatusModifier switch bits in
    /// m_DeBuffs using the modifier's Type cast to uint.
    /// </summary>
    public enum Debuffs
    {
        // Unit DeBuffs
        Slow = 1,		//ice is basically slow
        Tired = 2,
        Asleep = 4
    }
    
    /// <summary>
    /// Every stat property reads and writes this object, so it must be assigned before InitAll or
    /// any property access. UnitData hands out this same instance, not a copy.
    /// </summary>
    public GameUnitData m_Data;
    public GameObject m_Ability;
    
    public const string WalkAnimName = "Walk";
    public const string DeathAnimName = "Death";
    public const string AttackAnimName = "Attack";
    public const string IdleAnimName = "Idle";

    protected int m_Level = 0;	//what level is multitier or upgrade default level is 0

    /// <summary>
    /// Bit masks turned on by AddStatusModifier and off by RemoveStatusModifier. Which mask is used
    /// depends on the modifier's IsBuff.
    /// </summary>
    protected uint m_Buffs = 0;
    protected uint m_DeBuffs = 0;

    protected Vector3 m_Direction = default(Vector3);

    protected int m_nQueuedAbilityID;

    protected ArrayList m_StatusModifier = new ArrayList();   //can have more than one

    /// <summary>
    /// Used by the idle, stop and pathing states, whose constructors call into it without a null
    /// check.
    /// </summary>
    protected AceWayPointNavigator m_WPNavigator;

    public float m_WalkDistancePerAnimCycle = 1.0f;    //this should be set in the inspector, by going to the character's prefab, and moving character until one animation walk cycle is done. 

    /// <summary>
    /// Grows by Time.deltaTime in AceUpdate and returns to 0 in Attack. AttackTimerReady compares
    /// it with AttackSpeed, so AttackSpeed is the number of seconds between attacks.
    /// </summary>
    protected float m_fAttackTimer = 0;
    protected float m_fTurnTime = 0;
    
    protected float m_fTurnRate = 10.0f;//should be set in child class
    
    protected bool m_bIsRangedAttacker = true;
    protected bool m_CanAttack = true;
    protected bool m_CanBeUpgraded = true;

    protected float m_fNormalMovementSpeed;
    
    /// <summary>
    /// One slot per AttackTypes value. InitHitData leaves every slot null, and GetHitData returns
    /// whatever a subclass stored there.
    /// </summary>
    protected HitData[] m_HitData;

    protected bool m_bIsDead = false;
    protected bool m_bChangedSpeed = false;


   
    /// <summary>
    /// Stays null until a state is assigned. UpdateCurrentState skips null, but SetBehaviourState
    /// and ChangeBehavior dereference it.
    /// </summary>
    protected GameUnitBehaviorState m_CurrentBehaviorState = null;


    /// <summary>
    /// InitAll finds these by child name, and they are null when the child is missing.
    /// GetAimingPosition and GetProjectileSpawnPosition then fall back to the unit's own transform.
    /// </summary>
    protected Transform m_ProjectileNode;
    protected Transform m_HaloNode;
    protected Transform m_HitNode;
    
    protected AceLevelController m_World;

    protected IdleBehaviorState m_IdleState;
    protected AttackingBehaviorState m_AttackingState = null;
    protected PathingBehaviorState m_PathingState = null;
    protected DyingBehaviorState m_DyingState = null;
    protected DeadBehaviorState m_DeadState = null;

  


    /// <summary>
    /// Static, so the editor gizmo switch applies to every unit at once.
    /// </summary>
    protected static bool m_bShowAttackRange = false;
    public bool IsDead
    {
        get { return m_bIsDead; }
        set { m_bIsDead = value; }
    }
    public float Damage
    {
        get { return m_Data.m_fDamage; }
        set {m_Data.m_fDamage = value; }
    }
    /// <summary>
    /// The setter converts through Utils.ConvertToGridUnits, but the getter returns the stored
    /// value unchanged. Assigning AttackRange to itself converts it again, which InitRanges relies
    /// on.
    /// </summary>
    public float AttackRange
    {
        get { return m_Data.m_fAttackRange; }
        set 
        {
            m_Data.m_fAttackRange = Utils.ConvertToGridUnits(value);
        }
    }

    /// <summary>
    /// Adds half a unit before converting, so setting 2 stores the converted form of 2.5.
    /// InitRanges does not reassign this property, so a serialized value stays as loaded until the
    /// setter runs.
    /// </summary>
    public float MinAttackRange
    {
	get { return m_Data.m_fMinAttackRange; }
	set 
		{
			m_Data.m_fMinAttackRange = Utils.ConvertToGridUnits(value + .5f);
		}
    }

    /// <summary>
    /// The setter converts the value and also retimes the walk animation through
    /// CalculateAnimationSpeed.
    /// </summary>
    public float MovementSpeed //assume this is per sec
    {
        get
        {
            return m_Data.m_fMovementSpeed;
        }
        set
        {
            m_Data.m_fMovementSpeed = Utils.ConvertToGridUnits(value);   //unity measures world units in 1 block = 1 unit  

            CalculateAnimationSpeed(m_Data.m_fMovementSpeed);
        }
    }
    /// <summary>
    /// Negative results are clamped to 0, so adding -0.3 to 0.2 stores 0. At 0, AttackTimerReady is
    /// true on every frame.
    /// </summary>
    public float AttackSpeed
    {
        get { return m_Data.m_fAttackSpeed; }
        set 
        { 
            m_Data.m_fAttackSpeed = value;
            m_Data.m_fAttackSpeed = Mathf.Max(0.0f, m_Data.m_fAttackSpeed);
        }
    }
    /// <summary>
    /// No clamping against 0 or MaxHealth. Death handling elsewhere tests Health &lt;= 0.
    /// </summary>
    public float Health
    {
        get { return m_Data.m_fHealth; }
        set { m_Data.m_fHealth = value; }
    }
    public float MaxHealth
    {
        get { return m_Data.m_fMaxHealth; }
        set { m_Data.m_fMaxHealth = value; }
    }
    public float Energy
    {
        get { return m_Data.m_fEnergy; }
        set { m_Data.m_fEnergy = value; }
    }
    public float MaxEnergy
    {
        get { return m_Data.m_fMaxEnergy; }
        set { m_Data.m_fMaxEnergy = value; }
    }
    public float ChanceToBeCrit
    {
        get { return m_Data.m_fChanceToBeCrit; }
        set { m_Data.m_fChanceToBeCrit = value; }
    }
    public float IncomingCritModifier
    {
        get { return m_Data.m_fIncomingCritModifier; }
        set { m_Data.m_fIncomingCritModifier = value; }
    }
    public float PersistantAttackInterval
    {
        get { return m_Data.m_fPersistantAttackInterval; }
        set { m_Data.m_fPersistantAttackInterval = value; }
    }
    public int MoneyValue
    {
        get { return m_Data.m_MoneyValue; }
        set { m_Data.m_MoneyValue = value; }
    }
    public int ScoreValue
    {
        get { return m_Data.m_ScoreValue; }
        set { m_Data.m_ScoreValue = value; }
    }

    /// <summary>
    /// If true, will show attack range in the editor
    /// </summary>
    public static bool ShowAttackRange
    {
        get { return m_bShowAttackRange; }
        set { m_bShowAttackRange = value; }
    }

    public int Level
    {
        get { return m_Level; }
        set {m_Level = value; }
    }

    public bool CanBeUpgraded
    {
        get{ return m_CanBeUpgraded; }
        set { m_CanBeUpgraded = value; }
    }

    public AceWayPointNavigator WPNavigator { get { return m_WPNavigator; } }
    public GameUnitBehaviorState CurrentBehaviorState
    {
        get{ return m_CurrentBehaviorState; }
        set { m_CurrentBehaviorState = value; }
    }
    public GameUnitData UnitData { get { return m_Data; } }

    public Vector3 Direction
    {
        get { return m_Direction; }
        set { m_Direction = value; }
    }
    public float TurnTime
    {
        get { return m_fTurnTime; }
        set { m_fTurnTime = value; }
    }
    public float TurnRate
    {
        get { return m_fTurnRate; }
        set { m_fTurnRate = value; }
    }
    public int QueuedAbilityID
    {
        get { return m_nQueuedAbilityID; }
        set { m_nQueuedAbilityID = value; }
    }
    public bool ChangedMovementSpeed
    {
        get { return m_bChangedSpeed; }
        set { m_bChangedSpeed = value; }
    }
    public AceLevelController World
    {
        get { return m_World; }
    }
    public virtual GameObject Shadow { get { return null; } }

    public Transform ProjectileNode { get { return m_ProjectileNode; } }
    public Transform HaloNode { get { return m_HaloNode; } }

    /// <summary>
    /// Reflects the flag that Stun turns off and back on. It is separate from the virtual
    /// CanAttack, which AttackingBehaviorState consults.
    /// </summary>
    public bool IsAllowedToAttack
    {
        get { return m_CanAttack; }
        set { m_CanAttack = value; }
    }

    public virtual void Start() { }

    /// <summary>
    /// Ranges and hit data are set up first, then the named child nodes are looked up and the
    /// transform, audio source and Animator are cached. FindChild returns null when no child has
    /// that name.
    /// </summary>
    protected void InitAll()
    {
        InitRanges();
        InitHitData();

        m_ProjectileNode = transform.FindChild("Mouth Node");
        m_HaloNode = transform.FindChild("Halo Node");
        m_HitNode = transform.FindChild("Hit Node");

        m_Transform = transform;
        m_AudioSource = audio;
        m_Animator = GetComponentInChildren<Animator>();
    }
    /// <summary>
    /// Each property is assigned to itself so that the raw serialized values pass once through the
    /// setters' grid-unit conversion. A second call would convert them twice.
    /// </summary>
    protected virtual void InitRanges()
    {
        AttackRange = AttackRange;
        MovementSpeed = MovementSpeed;
    }
    /// <summary>
    /// Allocates only empty slots. Overrides are expected to fill the entries that GetHitData will
    /// hand out.
    /// </summary>
    protected virtual void InitHitData()
    {
        m_HitData = new HitData[(int)AttackTypes.NUM_ATTACK_TYPES];
    }

    
    /// <summary>
    /// The new state's constructor has already done its entry work before this runs. ChangeState
    /// then calls LeaveState on the old state and installs the new one, and the next line stores
    /// the same reference again.
    /// </summary>
    public void SetBehaviourState(GameUnitBehaviorState state)
    {
        m_CurrentBehaviorState.ChangeState(this, state);
        m_CurrentBehaviorState = state;

    }

    /// <summary>
    /// Each call starts its own coroutine, and each coroutine turns attacking back on when its own
    /// time ends. A 5-second stun at t=0 followed by a 1-second stun at t=2 re-enables attacking at
    /// t=3.
    /// </summary>
    public virtual void Stun(float stunLength)
    {
        m_CanAttack = false;
        StartCoroutine(Stunned(stunLength));
    }

    IEnumerator Stunned(float stunLength)
    {
        m_CanAttack = false;
        yield return new WaitForSeconds(stunLength);
        m_CanAttack = true;
    }

    public void SetWorldObject(AceLevelController world)
    {
        m_World = world;
    }

    /// <summary>
    /// The scale is speed times 2 times m_WalkDistancePerAnimCycle. A speed of 1.5 with a cycle of
    /// 1 gives 3, and zero or negative speed gives 0, which freezes the animation. An Animator
    /// takes priority, otherwise the legacy Walk clip is adjusted if it exists.
    /// </summary>
    private void CalculateAnimationSpeed(float movementSpeed)
    {
        float animSpeedScale = 1.0f;
        if (movementSpeed <= 0.0f)
        {
            animSpeedScale = 0;
        }
        else
        {
            animSpeedScale = movementSpeed * 2.0f * m_WalkDistancePerAnimCycle;
        }

        if (m_Animator != null)
        {
            m_Animator.speed = animSpeedScale;
        }
        else if (m_Animation != null)
        {
            AnimationState walkState = m_Animation[WalkAnimName];
            if (walkState)
            {
                walkState.speed = animSpeedScale;

            }
        }
        

    }

    #region Inherited Update Functions
    /// <summary>
    /// The attack timer advances every frame, even with no current state, before the state is
    /// updated.
    /// </summary>
    public override void AceUpdate()
    {
        m_fAttackTimer += Time.deltaTime;
        UpdateCurrentState();
    }
    #endregion

    #region Behavioural states and Behaviour

	public virtual void PlaySound(UnitSounds sound)
	{

	}

    /// <summary>
    /// Marks the unit dead first, so PathingBehaviorState stops calling ReachedEndOfPath. Then it
    /// plays the death sound and cross-fades to the Death animation on whichever animation system
    /// is present.
    /// </summary>
    public virtual void DoDying()
    {
        IsDead = true;

		PlaySound(UnitSounds.Death_SFX);
        if (m_Animator != null)
        {
            CrossFadeAnim(DeathAnimName, 1.0f);
        }
        else if (m_Animation != null)
        {
            m_Animation.Stop();
            m_Animation.CrossFade(DeathAnimName);
        }

    }

    /// <summary>
    /// Destruction goes through the level's entity factory, delayed by fTimeToLive seconds. Both
    /// death states pass 0.
    /// </summary>
    public virtual void DoDeath(float fTimeToLive)
    {
        AceLevelController.EntityFactory.DestroyObject(gameObject, fTimeToLive);
    }

    //behaviour delegating
    protected void UpdateCurrentState()
    {
        if (m_CurrentBehaviorState != null)
        {
            m_CurrentBehaviorState.Update(this);
        }
    }
    #endregion


    /// <summary>
    /// Called once per frame by every state's Update. Count is re-read on each pass, so modifiers
    /// added during the loop are updated in the same frame.
    /// </summary>
    public void UpdateStatusModifiers()
    {
        for (int i = 0; i < m_StatusModifier.Count; i++)
        {
            ((StatusModifier)m_StatusModifier[i]).Update();
        }


    }

    /// <summary>
    /// Empty hook. PathingBehaviorState calls it on every frame in which navigation has stopped and
    /// the unit is not dead.
    /// </summary>
    public virtual void ReachedEndOfPath()
    { }

    /// <summary>
    /// Draws only in edit mode and only when the static switch is on, with a radius equal to the
    /// stored AttackRange.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!Application.isPlaying && ShowAttackRange)
        {
            Gizmos.DrawWireSphere(transform.localPosition, AttackRange);
        }
    }

    #region Status Modifiers
    /// <summary>
    /// Only records the flag bit and the list entry. The stat change is not applied here, while
    /// RemoveStatusModifier does reverse it with PerformModification(false).
    /// </summary>
    protected virtual void AddStatusModifier(StatusModifier modifier)
    {

        if (modifier != null)
        {
            // add modifier bit

            if (modifier.IsBuff)
            {
                Utils.TurnFlagOn(ref m_Buffs, (uint)modifier.Type);
            }
            else
            {
                Utils.TurnFlagOn(ref m_DeBuffs, (uint)modifier.Type);
            }

            m_StatusModifier.Add(modifier);

            // A second entry is still kept after the error is logged.
            if (m_StatusModifier.Count > 1)
            {
                
                Debug.LogError("too many status modifiers!");
            }
        }

    }

    /// <summary>
    /// The order is: clear the flag bit, undo the stat change, then drop the entry from the list.
    /// The bit is cleared even if another modifier of the same Type and kind remains.
    /// </summary>
    public virtual void RemoveStatusModifier(StatusModifier modifier)		//subclassed because it will be different for each GameUnit derived class
    {
        if (modifier != null)
        {
            // remove modifier bit
            if (modifier.IsBuff)
            {
                Utils.TurnFlagOff(ref m_Buffs, (uint)modifier.Type);
            }
            else
            {
                Utils.TurnFlagOff(ref m_DeBuffs, (uint)modifier.Type);
            }

            modifier.PerformModification(false);	//stats off

            m_StatusModifier.Remove(modifier);
        }

    }

    /// <summary>
    /// Returns the first modifier whose Type and buff or debuff kind both match, or null if none
    /// do.
    /// </summary>
    private StatusModifier GetModifierByType(StatusModifier.ModifierType type, bool isBuff)
    {
        StatusModifier result = null;

        StatusModifier thisModifier = null;

        for (int i = 0; i < m_StatusModifier.Count; i++)
        {
            thisModifier = (StatusModifier)m_StatusModifier[i];
            if (thisModifier.Type == type && thisModifier.IsBuff == isBuff)
            {
                result = thisModifier;
                break;
            }

        }

        return result;
    }
    #endregion
 
    /// <summary>
    /// Changes the behavior state of this unit
    /// </summary>
    /// <param name="newState">The new behavior state this unit should be in</param>
    public void ChangeBehavior(GameUnitBehaviorState newState)
    {
        // Same hand-over as SetBehaviourState: the old state's LeaveState runs and the unit's
        // current state becomes newState. The current state must not be null.
        m_CurrentBehaviorState.ChangeState(this, newState);
    }

    /// <summary>
    /// Gets the hit data used for the given attack type
    /// </summary>
    public HitData GetHitData(AttackTypes attackType)
    {
        return m_HitData[(int)attackType];
    }

    /// <summary>
    /// This unit has become a target of another unit.  Return its position.
    /// </summary>
    /// <returns>Position approximating the center of the unit.</returns>
    public virtual Vector3 GetTargetPosition()
    {
        // localPosition equals the world position only when the unit has no parent transform.
        return transform.localPosition;
    }

    /// <summary>
    /// Gets the world position of the unit... used for aiming at them
    /// </summary>
    /// <returns>World position approximating the center of the unit.</returns>
    public virtual Vector3 GetAimingPosition()
    {
        // Aims at the "Hit Node" child when it exists, otherwise at the unit's own position.
        if (m_HitNode != null)
        {
            return m_HitNode.position;
        }
        else
        {
            return Transform.position;
        }
    }

    public Vector3 GetProjectileSpawnPosition()
    {
        Vector3 pos;

        // Uses Unity's object truth test, so a missing or destroyed node falls back to the unit's
        // own position.
        if (m_ProjectileNode)
        {
            pos = m_ProjectileNode.position;
                    }
        else
        {
            pos = Transform.position;
        }

        return pos;
    }

    public virtual bool CanAttack()
    {
        // The base unit never attacks, so AttackingBehaviorState does nothing unless a subclass
        // overrides this.
        return false;
    }

    protected bool AttackTimerReady()
    {
     
        bool bResult = false;

        // With AttackSpeed 1.5, this turns true once 1.5 seconds of deltaTime have built up since
        // the last Attack call.
        if (m_fAttackTimer >= AttackSpeed)
        {
            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Accepts a target whose squared distance lies between MinAttackRange squared and AttackRange
    /// squared, inclusive at both ends. With range 5 and minimum 1, a target 3 and 4 units away on
    /// the ground is at 25 and counts. Height is ignored unless bUseHeight is set.
    /// </summary>
    public bool InAttackRange(Vector3 targetPos, bool bUseHeight = false)
    {
        Vector3 targetVector =  targetPos - transform.position;
        if (!bUseHeight)
            targetVector.y = 0;

        //First calculate the squared distance to avoid a square root
        float toDis = targetVector.sqrMagnitude;
        return (toDis <= AttackRange * AttackRange && toDis >= MinAttackRange*MinAttackRange);
    }

    public virtual void Attack()
    {
        // Overrides should call this so the timer restarts and AttackTimerReady waits a full
        // AttackSpeed again.
        m_fAttackTimer = 0;
    }

    /// <summary>
    /// Returns false without turning when the target is at the unit's own position or already
    /// within fMinAngleBeforeTurning of forward. Otherwise it blends forward toward the target
    /// direction by fTurnRate, which Vector3.Lerp clamps to 0 to 1, and looks along the result.
    /// Repeated calls close the gap a fraction at a time.
    /// </summary>
    public virtual bool TurnTowardsTarget(float fTurnRate, Vector3 targetPos, float fMinAngleBeforeTurning, bool bUseHeight)
    {
        Vector3 dragonFwdVector = targetPos - Transform.position;
        if (dragonFwdVector == Vector3.zero)
        {
            Debug.LogError("targetDirection is 0");  //don't turn, direction is unknown
            return false;
        }

        if (!bUseHeight)
            dragonFwdVector.y = 0.0f;

        dragonFwdVector.Normalize();

        float angle = Utils.AngleBetween(Transform.forward, dragonFwdVector);
        if (angle <= fMinAngleBeforeTurning)
        {
            return false;
        }



        dragonFwdVector = Vector3.Lerp(Transform.forward, dragonFwdVector, fTurnRate);
       
        dragonFwdVector += Transform.position;
        Transform.LookAt(dragonFwdVector);

        return true;
    }

    /// <summary>
    /// Slerps forward toward targetDirection and reports true once they match under Unity's
    /// approximate vector equality. forward is unit length, so only a normalized targetDirection
    /// can ever produce true.
    /// </summary>
    public virtual bool TurnTowardsTarget(float fTurnRate, Vector3 targetDirection)
    {
        bool bResult = false;
        m_Transform.forward = Vector3.Slerp(m_Transform.forward, targetDirection, fTurnRate);
        if (m_Transform.forward == targetDirection)
        {
            bResult = true;
        }

        return bResult;
    }

    #region Incoming attack functions
   /// <summary>
   /// Reads the slot for hitType from the shared stat bundle. NUM_HIT_TYPES is not a valid
   /// argument.
   /// </summary>
   public float GetResistance(HitData.HitType hitType)
    {
        return m_Data.m_Resitances[(int)hitType];
    }

    public virtual void ReceiveHit(HitData hit)
    {
    }

    /// <summary>
    /// Returns true when the incoming modifier should be dropped. With no existing match it returns
    /// false. For movement speed, an existing 0.5 against a new 0.3 is kept; an equal value only
    /// restarts the old timer; an existing 0.2 against 0.3 is removed and false is returned. For
    /// any other type with a match, it returns false without removing anything.
    /// </summary>
    protected bool FoundDupModifier(StatusModifier.StatusModifierData modData)
    {
        bool bResult = false;

        StatusModifier existingModifier = GetModifierByType(modData.m_Type, modData.m_bIsBuff);

        if (existingModifier == null)
            return false;

        if (modData.m_Type == StatusModifier.ModifierType.Movement_Speed)       //only need one case for this system
        {
            if (existingModifier.MovementSpeedMod > modData.m_Modifiers.m_fMovementSpeed)
            {
                bResult = true;	//leave the old alone
            }
            else if (existingModifier.MovementSpeedMod == modData.m_Modifiers.m_fMovementSpeed)
            {
                existingModifier.ResetTimer();
                bResult = true;
            }
            else
            {
                RemoveStatusModifier(existingModifier);
            }
        }

        return bResult;
    }
    #endregion
}

#region Unit Behaviourstate
/// <summary>
/// Each unit holds one current state. The unit's AceUpdate calls Update on it every frame, and
/// ChangeState swaps it.
/// </summary>
public abstract class GameUnitBehaviorState
{
    public enum BehaviourStates
    {
        Idle,
        Pathing,
        Attacking,
        Dying,
        Dead,
        Stop
    }

    public abstract BehaviourStates GetStateName();

    private void Start() { }
    public virtual void LeaveState(GameUnit unit){}

    /// <summary>
    /// Overrides call this first so status modifiers keep ticking. DeadBehaviorState skips it.
    /// </summary>
    public virtual void Update(GameUnit unit) 
	{
		unit.UpdateStatusModifiers();
	}


    /// <summary>
    /// Works on the unit's current state rather than on this instance. That current state must not
    /// be null, or LeaveState throws.
    /// </summary>
    public void ChangeState(GameUnit unit, GameUnitBehaviorState state) 
    {
        unit.CurrentBehaviorState.LeaveState(unit);
        unit.CurrentBehaviorState = state;
    }
}

/// <summary>
/// Should start when the unit can't do anything, hovering probably, and ending when the unit moves.
/// </summary>
public class IdleBehaviorState : GameUnitBehaviorState
{
    /// <summary>
    /// Entering idle pauses waypoint navigation. The unit's navigator must already exist.
    /// </summary>
    public IdleBehaviorState(GameUnit unit)
    {
        unit.WPNavigator.PauseNavigating();
    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Idle;
    }

    public override void Update(GameUnit unit)
    {
		base.Update(unit);
    }


}

public class StopBehaviourState : GameUnitBehaviorState
{
	float m_OriginalAnimSpeed = 1;
    /// <summary>
    /// Saves the Animator's speed and sets it to 0, then pauses navigation. LeaveState restores the
    /// saved speed, which stays 1 when there was no Animator.
    /// </summary>
    public StopBehaviourState(GameUnit unit)
    {
		if (unit.m_Animator != null)
		{
			m_OriginalAnimSpeed = unit.m_Animator.speed;
			unit.m_Animator.speed = 0;
		}
        unit.WPNavigator.PauseNavigating();
    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Stop;
    }

    public override void LeaveState(GameUnit unit)
    {
		if (unit.m_Animator != null)
		{
			unit.m_Animator.speed = m_OriginalAnimSpeed;
			Debug.Log("unit.m_Animator.speed: "+  unit.m_Animator.speed);
		}
    }

}

/// <summary>
/// Pathing behavior, for a unit to walk/hover along a navigation path
/// </summary>
public class PathingBehaviorState : GameUnitBehaviorState
{
    /// <summary>
    /// Entering pathing restarts the navigator, so the navigator must already exist.
    /// </summary>
    public PathingBehaviorState(GameUnit unit)
    {
        unit.WPNavigator.StartNavigating();
    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Pathing;
    }

    public override void Update(GameUnit unit)
    {
		base.Update(unit);

		// Once health reaches 0, navigation stops advancing even before the unit is moved to a
		// dying state.
		if (unit.Health <= 0)
		{
			return;
		}
		if (unit.WPNavigator != null)
        {
            unit.WPNavigator.Update(unit);
            // This fires on every frame after navigation has ended, until the state changes or the
            // unit is marked dead.
            if (!unit.WPNavigator.IsNavigating &&
                !unit.IsDead)
            {
                unit.ReachedEndOfPath();
            }


        }

    }

}

/// <summary>
/// Attacks whenever the unit is able to.
/// </summary>
public class AttackingBehaviorState : GameUnitBehaviorState
{

    public AttackingBehaviorState()
    {

    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Attacking;
    }

    public override void Update(GameUnit unit)
    {
		base.Update(unit);

        // Any pacing comes from the unit's CanAttack override, which can use AttackTimerReady.
        // This state attacks on every frame in which CanAttack is true.
        if (unit.CanAttack())
        {

            unit.Attack();
        }

    }

}

/// <summary>
/// The behavior for a unit when it is dying
/// </summary>
public class DyingBehaviorState : GameUnitBehaviorState
{
    private const float TimeToLive = 2.5f;
    
    float m_fLifeTimer = 0;
    float m_fDeathLength = 1.0f;

    /// <summary>
    /// Waits 2 seconds with an Animator and 1 second without before sinking starts. Construction
    /// itself starts dying: it calls DoDying and runs the death coroutine on the unit.
    /// </summary>
    public DyingBehaviorState(GameUnit unit)
    {
        if (unit.m_Animator != null)
        {
            m_fDeathLength = 2.0f;
        }
        else
        {
            m_fDeathLength = 1.0f;
        }


        unit.DoDying();
        unit.StartCoroutine(Die(unit));
    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Dying;
    }

    private static Vector3 DeathFallSpeed = new Vector3(0, -.5f, 0);
    /// <summary>
    /// After the death delay, the unit sinks at 0.5 units per second for 2.5 seconds, about 1.25
    /// units in total. It is then destroyed with no further delay, roughly 4.5 seconds after entry
    /// with an Animator.
    /// </summary>
    IEnumerator Die(GameUnit unit)
    {
        yield return new WaitForSeconds(m_fDeathLength);
        while (true)
        {
            yield return new WaitForEndOfFrame();

            unit.Transform.localPosition += DeathFallSpeed * Time.deltaTime;
            m_fLifeTimer += Time.deltaTime;
            if (m_fLifeTimer >= TimeToLive)
            {
                m_fLifeTimer = 0;
                break;
            }
        }

        unit.DoDeath(0.0f);
    }

    /// <summary>
    /// Only ticks status modifiers. Sinking and destruction are driven by the coroutine, not by
    /// this method.
    /// </summary>
    public override void Update(GameUnit unit)
    {
         unit.UpdateStatusModifiers();
    }
}

/// <summary>
/// The behavior for a dragon when it is dead
/// </summary>
public class DeadBehaviorState : GameUnitBehaviorState
{
    private const float TimeToLive = 3.5f;

    float m_LifeTimer;

    public DeadBehaviorState(GameUnit unit)
    {

        m_LifeTimer = 0;
    }

    public override BehaviourStates GetStateName()
    {
        return GameUnitBehaviorState.BehaviourStates.Dead;
    }

    private static Vector3 DeathFallSpeed = new Vector3(0, -.5f, 0);
    /// <summary>
    /// Sinks at 0.5 units per second and skips the base Update, so status modifiers no longer tick.
    /// After 3.5 seconds, about 1.75 units down, it asks for destruction and resets the timer.
    /// </summary>
    public override void Update(GameUnit unit)
    {
        unit.Transform.localPosition += DeathFallSpeed * Time.deltaTime;
        m_LifeTimer += Time.deltaTime;
        if (m_LifeTimer >= TimeToLive)
        {
            m_LifeTimer = 0;
            unit.DoDeath(0.0f);
        }

    }
    
}
#endregion

/// <summary>
/// This class contains basic resources and functions for a GameUnit to alter other GameUnits
/// </summary>
public class GameUnitModifier : MonoBehaviour
{
    /// <summary>
    /// Added to each affected unit's AttackSpeed, the seconds between attacks, so the default -0.1
    /// turns 1.0 into 0.9.
    /// </summary>
    public float m_AttackSpeedModifier = -0.1f;

    /// <summary>
    /// One entry per call to AddAttackSpeed. SubtractAttackSpeed removes one matching entry per
    /// call, so repeated adds are undone one by one.
    /// </summary>
    List<GameUnit> m_EffectedUnits = new List<GameUnit>();

    public int NumUnitsEffected { get { return m_EffectedUnits.Count; } }

    /// <summary>
    /// Units without a GameUnit component are ignored, so no entry and no offset are recorded for
    /// them.
    /// </summary>
    private void AddAttackSpeed(GameObject unit)
    {
        GameUnit unitComp = unit.GetComponent<GameUnit>();
        if (unitComp != null)
        {
            m_EffectedUnits.Add(unitComp);
            unitComp.AttackSpeed += m_AttackSpeedModifier;
        }
    }
    private void SubtractAttackSpeed(GameObject unit)
    {
        GameUnit unitComp = unit.GetComponent<GameUnit>();
        if (unitComp != null)
        {
            m_EffectedUnits.Remove(unitComp);
            unitComp.AttackSpeed -= m_AttackSpeedModifier;
            
        }
    }

    /// <summary>
    /// SubtractAttackSpeed removes the entry, so the next one shifts into index i and i-- stays
    /// there to process it. Starting from [A, B], A goes first, then B. Entries whose unit has been
    /// destroyed compare equal to null and are left in the list.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < m_EffectedUnits.Count; ++i)
        {
            if (m_EffectedUnits[i] != null)
            {
                SubtractAttackSpeed(m_EffectedUnits[i].gameObject);
                i--;
            }
        }
    }

    public void DoDyingBehaviour()
    {
        // Runs the same reversal early. When the component is later destroyed, the list holds only
        // destroyed units, if any, so no offset is subtracted twice.
        OnDestroy();
    }
}
