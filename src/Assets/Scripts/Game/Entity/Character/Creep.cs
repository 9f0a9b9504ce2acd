/*
 * A game unit that follows a waypoint path, takes hits, and either dies or escapes. Awake sets up
 * pathing and looks up optional generator and shield components. SetCreepData then scales health,
 * speed, size and money value for a wave. ReceiveHit is where damage enters: it can block frontal
 * hits with a shield, applies resistance and status modifiers, refreshes the health bar and
 * switches to the dying behaviour at zero health. DoDying, ReachedEndOfPath and BomberExploded
 * report the outcome to the level controller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Creep : GameUnit
{
    public enum CreepType
    {
        Footman = 0,
        Minotaur,
        Gargoyle,
        Troll,
        Catapult,
        Skeleton,
        Goo,
        Bomber,
        Sandworm,
        Dwarf,
        Carriage,
        Stone_Golem,
        Ice_Witch,
        CreepCrow,

        NUM_CREEP_TYPES,
    }

    public CreepType    m_Type;
    public bool         m_bIsFlyer;
    public bool         m_bShielded;
    public ShieldBlock  m_ShieldBlock;
    public bool         m_CanBeAttacked = true;

    public bool                 m_ShowHealthBar;
    public Transform            m_HealthBarNode;
    public string               m_LocalizedName = string.Empty;
    public string               m_Description = string.Empty;

    public GameObject           m_DeathEffect;
    public float                m_DeathEffectDelay = 0.75f;

    public SoundBank.Sounds[] m_DeathSfx;

    protected GameObject        m_Target;
    protected bool m_bInAttackRange;

    protected Vector3 m_TargetSurroundPos;
    protected bool m_bFinishedSurroundingTarget;

    /// <summary>
    /// Counts the towers of each type that currently attack this creep. AddAttacker and
    /// RemoveAttacker must be called in pairs. IsBeingAttackedBy is true while a type's count is
    /// above zero.
    /// </summary>
    protected int[] m_nNumAttackers = new int[(int)Tower.TowerType.NUM_TOWER_TYPES];
    protected int m_nPathIndex;

    private const float BaseMovementSpeed = 0.5f;

    public static Color DefaultEmissiveColor    = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static Color FrozenColor             = new Color(0.184f, 0.411f, 0.698f, 1f);
    public static Color PoisonedColor           = new Color(0.023f, 0.639f, 0.3215f, 1f);
    private const string ShaderColorName = "_Emission";

    //Health Bar
    protected MenuItemSlider    m_HealthBar;
    protected CreepWave         m_Wave;

    protected CreepGenerator    m_CreepGenerator;

    public void AddAttacker(Tower.TowerType towerType)
    {
        m_nNumAttackers[(int)towerType]++;
    }

    public void RemoveAttacker(Tower.TowerType towerType)
    {
        m_nNumAttackers[(int)towerType]--;
    }

    public bool IsBeingAttackedBy(Tower.TowerType towerType)
    { 
        return m_nNumAttackers[(int)towerType] > 0; 
    }
    
    public bool IsFlyer
    {
        get { return m_bIsFlyer; }
    }

    public MenuItemSlider HealthBar
    {
        get { return m_HealthBar; }
        set { this.m_HealthBar = value; }
    }

    public Vector3 HealthBarPosition
    {
        get { return m_HealthBar.GetPosition(); }
    }

    public CreepWave Wave
    {
        get { return m_Wave; }
        set { this.m_Wave = value; }
    }

    public CreepGenerator Generator
    {
        get { return m_CreepGenerator; }
    }

    public Transform HealthBarNode
    {
        get { return m_HealthBarNode; }
    }

    public bool CanBeAttacked
    {
        get { return m_CanBeAttacked; }
        set { m_CanBeAttacked = value; }
    }
	
	public float MaxSpeed
	{
		get { return m_fNormalMovementSpeed; }
		set { m_fNormalMovementSpeed = value; }
	}

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        m_WPNavigator = new AceWayPointNavigator(false);
        m_CurrentBehaviorState = new PathingBehaviorState(this);
        m_CreepGenerator = this.GetComponent<CreepGenerator>();
        m_ShieldBlock = GetComponent<ShieldBlock>();
    }

    protected override void InitHitData()
    {
        base.InitHitData();
    }

    /// <summary>
    /// Adds the wave's speed and health on top of the current values, so a second call stacks. Size
    /// grows by (added health - base health) / 500, clamped to 0..2. For example, base 100 plus 600
    /// gives 700 health and +1 scale on each axis. Money is 10% of health times (1 + speed): 700
    /// health at speed 0.5 gives 105.
    /// </summary>
    public void SetCreepData(CreepData creepData)
    {
        MovementSpeed += creepData.m_Speed;
        float baseHealth = Health;
        Health += creepData.m_Health;
        float healthDiff = (creepData.m_Health - baseHealth) / 500.0f;
        healthDiff = Mathf.Clamp(healthDiff, 0f, 2f);
        Transform.localScale += new Vector3(healthDiff, healthDiff, healthDiff);
        MaxHealth = Health;
        // Stored as the unmodified speed that AddStatusModifier divides by and MaxSpeed exposes.
        m_fNormalMovementSpeed = MovementSpeed;

        MoneyValue = (int)(Health * 0.1f * (1 + MovementSpeed));
    }

    /// <summary>
    /// Reports max health, not current health, so a damaged creep still gives its full-health data.
    /// </summary>
    public CreepData GetCreepData()
    {
        return new CreepData
        {
            m_Type = this.m_Type,
            m_Health = (int)MaxHealth,
            m_Speed = MovementSpeed
        };
    }

    public override void Start()
    {
        m_bIsRangedAttacker = false;

        InitAll();

        if(m_Animation == null && m_Animator == null)
        {
            Debug.LogError(string.Format("Creep {0} doesn't have an animation component m_Animation", this.name));
        }

        SetWalkSpeed(1f);
        m_Renderer = GetComponentInChildren(typeof(Renderer)) as Renderer;

        if (m_Renderer == null)
        {
            Debug.LogError("creep renderer is null");
        }

        if (m_Animation != null && m_Animation[WalkAnimName] != null)
        {
            // A random start point in the walk cycle keeps creeps that spawn together from
            // animating in step.
            m_Animation[WalkAnimName].normalizedTime = UnityEngine.Random.value;
        }
    }

    /// <summary>
    /// Picks a bank sound for the requested kind and plays it once. Kinds not handled here play
    /// nothing, and so does a death request when m_DeathSfx is empty.
    /// </summary>
    public override void PlaySound(UnitSounds sound)
    {
        AudioClip sfx = null;
        SoundBank.Sounds bankSound = SoundBank.Sounds.NO_SOUND;

        if (sound == UnitSounds.Death_SFX)
        {
            if (m_DeathSfx.Length > 0)
            {
                bankSound = m_DeathSfx[UnityEngine.Random.Range(0, m_DeathSfx.Length)];
            }
        }
        else if (sound == UnitSounds.Impact_SFX)
        {
            bankSound = SoundBank.Sounds.START_TOWER_ATTACK_IMPACT_SFX;
            m_AudioSource.volume = 0.6f;
        }
        else if (sound == UnitSounds.Block_SFX)
        {
            // Picks one of the three entries starting at AlienInvasion_Fortified_SFX01, which
            // relies on them being consecutive in the enum.
            bankSound = SoundBank.Sounds.AlienInvasion_Fortified_SFX01 + UnityEngine.Random.Range(0, 3);
        }

        if (bankSound != SoundBank.Sounds.NO_SOUND)
        {
            sfx = AceLevelController.Sounds.GetSound(bankSound);
            m_AudioSource.clip = sfx;
            AceSound.PlayOneShot(m_AudioSource, sfx, true);
            m_AudioSource.volume = 1;
        }
    }

    /// <summary>
    /// Runs after the base dying logic. It hides the shadow of ground creeps, removes the health
    /// bar after 0.5s, schedules the death effect, calls any CreepGenerator and reports the kill
    /// unless the creep is a CreepCrow.
    /// </summary>
    public override void DoDying()
    {
        base.DoDying();

        if (!m_bIsFlyer)
        {
            // Hide the Creeps Shadow
            GameObject Shadow = Utils.FindChild(gameObject, "Shadow");
            if (Shadow != null)
            {
                Shadow.SetActive(false);
            }
        }

        if (m_ShowHealthBar)
        {
            // When m_ShowHealthBar is true, m_HealthBar must be assigned. ReachedEndOfPath and
            // BomberExploded need the same.
            UnityEngine.Object.Destroy(m_HealthBar.gameObject, 0.5f);
        }

        if (m_DeathEffect != null)
        {
            StartCoroutine(WaitToSpawnDeathEffect(m_DeathEffectDelay));
        }

        if (Generator != null)
        {
            Generator.Generate(this, AceLevelController.EntityFactory);
        }

        if (m_Type != CreepType.CreepCrow)
        {
            m_World.CreepKilled(this);
        }

        // DontRequireReceiver lets creeps that have no DoDyingBehaviour handler die without a
        // Unity error.
        SendMessage("DoDyingBehaviour", SendMessageOptions.DontRequireReceiver);
    }

    private IEnumerator WaitToSpawnDeathEffect(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameObject effect = Instantiate(m_DeathEffect, transform.position, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(effect, 1.0f);
    }
    

    protected override void AddStatusModifier(StatusModifier modifier)
    {
        base.AddStatusModifier(modifier);

        if (modifier.Type == StatusModifier.ModifierType.Movement_Speed)
        {
            // A speed modifier passes current speed over normal speed, so 0.25 / 0.5 gives 0.5.
            SetWalkSpeed(this.MovementSpeed / m_fNormalMovementSpeed);
            ChangedMovementSpeed = true;
        }
    }

    public override void RemoveStatusModifier(StatusModifier modifier)
    {
        base.RemoveStatusModifier(modifier);

        if (modifier.Type == StatusModifier.ModifierType.Movement_Speed)
        {
            // Removing any speed modifier resets the ratio to 1, even if other speed modifiers
            // remain.
            SetWalkSpeed(1f);
            ChangedMovementSpeed = true;
        }
    }

    private void SetWalkSpeed(float fSpeedModifier)
    {
    }

    public override void AceUpdate()
    {
        base.AceUpdate();
        if (this.HealthBar != null)
        {
            // Moves the health bar to its anchor node on every update, so HealthBarNode must be
            // set whenever a bar is attached.
            this.HealthBar.transform.position = this.HealthBarNode.position;
        }
    }

    void LateUpdate()
    {
        if (ChangedMovementSpeed == true)
        {
            ChangedMovementSpeed = false;
        }
    }

    /// <summary>
    /// True only when the navigator has stopped, the attack timer is ready and the target is in
    /// range. The range test reads m_Target, so a target must be set whenever m_bInAttackRange is
    /// false.
    /// </summary>
    public override bool CanAttack()
    {
        bool bRes = false;

        if (!m_WPNavigator.IsNavigating && AttackTimerReady())
        {
            if (m_bInAttackRange || InAttackRange(m_Target.transform.localPosition, false))
            {
                bRes = true;
            }
        }

        return bRes;
    }

    public override void Attack()
    {
        m_fAttackTimer = 0f;
    }

    /// <summary>
    /// An invulnerable creep returns before anything else runs, including the health-bar refresh.
    /// </summary>
    public override void ReceiveHit(HitData hit)
    {
        //Don't receive hits while invulnerable
        if (CanBeAttacked == false)
        {
            return;
        }

        if (IsDead == false)
        {
            float damage = hit.m_fDamage;
            // A negative dot product means the hit travels against the creep's facing, so it
            // arrives from the front. A shielded creep then takes no damage and no modifiers.
            if (m_bShielded && Vector3.Dot(hit.m_Direction, m_Transform.forward) < 0f)
            {
                if (m_ShieldBlock != null)
                {
                    m_ShieldBlock.Block();
                }

                if (hit.m_HitSource == HitData.HitSource.Projectile)
                {
                    PlaySound(UnitSounds.Block_SFX);
                }
                return;
            }

            // Resistance scales damage by hit type, so 10 damage at 0.5 becomes 5. The clamp keeps
            // health between 0 and max health.
            damage *= GetResistance(hit.m_HitType);

            m_Data.m_fHealth -= damage;

            m_Data.m_fHealth = Mathf.Clamp(m_Data.m_fHealth, 0, m_Data.m_fMaxHealth);

            if (hit.m_StatusModifiers != null)
            {

                for (int i = 0; i < hit.m_StatusModifiers.Count; ++i)
                {
                    StatusModifier.StatusModifierData modifier = (StatusModifier.StatusModifierData)hit.m_StatusModifiers[i];

                    // A modifier is skipped when FoundDupModifier reports a match.
                    if (!FoundDupModifier(modifier))
                    {
                        AddStatusModifier(new StatusModifier(modifier, this));
                    }
                }
            }
        }//Ignore incoming damage while dead

        if(m_HealthBar)
        {
            this.m_HealthBar.SetValue(this.Health/this.MaxHealth);
        }

        // Only switches behaviour while the creep is not yet dead. The score value is scaled by
        // the killing hit's resistance, with a floor of 5: 20 at 0.5 gives 10, and 20 at 0.2 gives
        // 5.
        if (!IsDead && Health <= 0)
        {
            ChangeBehavior(new DyingBehaviorState(this));
            ScoreValue = (int)Mathf.Max(ScoreValue * GetResistance(hit.m_HitType), 5);
        }
    }

    /// <summary>
    /// Marks the creep dead at once, so later hits deal no damage. It then plays the escape sound,
    /// tells the level the creep reached its destination and frees the object a second later.
    /// </summary>
    public override void ReachedEndOfPath()
    {
        if (m_ShowHealthBar)
        {
            Destroy(m_HealthBar.gameObject);
        }

        IsDead = true;

        m_AudioSource.clip = AceLevelController.Sounds.GetSound(SoundBank.Sounds.Punishment_Creep_Escaped);
        AceSound.PlayOneShot(m_AudioSource, m_AudioSource.clip, true);

        m_World.CreepReachedDestination(this);
        StartCoroutine(Die(1f));
    }
    /// <summary>
    /// Shuts down the same way as reaching the end of the path, but reports only that an active
    /// creep died.
    /// </summary>
    void BomberExploded()
    {
        if (m_ShowHealthBar)
        {
            Destroy(m_HealthBar.gameObject);
        }

        IsDead = true;

        m_AudioSource.clip = AceLevelController.Sounds.GetSound(SoundBank.Sounds.Punishment_Creep_Escaped);
        AceSound.PlayOneShot(m_AudioSource, m_AudioSource.clip, true);

        m_World.ActiveCreepDied();
        StartCoroutine(Die(1f));
    }

    private IEnumerator Die(float secondsTilDeath)
    {
        yield return new WaitForSeconds(secondsTilDeath);
        
        //Release all attached projectiles
        Component[] projectiles = GetComponentsInChildren(typeof(SpriteProjectile), true);

        if (projectiles != null)
        {
            for (int i = 0; i < projectiles.Length; ++i)
            {
                ((SpriteProjectile)projectiles[i]).Release();
                Debug.Log("Released projectile");
            }
        }
        AceLevelController.EntityFactory.DestroyObject(this.gameObject, 0.0f);
    }

    public override UnityEngine.Vector3 GetTargetPosition()
    {
        return Vector3.zero;
    }

    public bool IsSlowed()
    {
        // Tests the Movement_Speed enum value as a bit in the debuff mask.
        if (Utils.IsFlagOn(m_DeBuffs, (uint)StatusModifier.ModifierType.Movement_Speed))
        {
            return true;
        }
        return false;
    }

    public bool IsPoisoned()
    {
        if (Utils.IsFlagOn(m_DeBuffs, 32u))
        {
            return true;
        }
        return false;
    }
}
