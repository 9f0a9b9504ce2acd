/// <summary>
/// Applies a status effect to one GameUnit. The constructor snapshots the unit's data and applies
/// the effect once. Update, called each frame by its owner, advances the duration and
/// damage-over-time timers, reapplies on each tick, and asks the unit to remove this modifier once
/// the duration runs out. PerformModification(true) subtracts damage and energy and, for
/// movement-speed modifiers, lowers speed scaled by resistance, with a floor.
/// PerformModification(false) restores the snapshot but keeps the unit's current health and energy.
/// </summary>
public class StatusModifier
{
    /// <summary>
    /// Each value is a distinct single bit, from 0x1 to 0x20.
    /// </summary>
    public enum ModifierType
    {
        Attack_Speed = 0x1,
        Movement_Speed = 0x2,
        Damage = 0x4,
        Range = 0x8,
        Health = 0x10,
        Crit = 0x20,
    }

	public class StatusModifierData
	{
		public ModifierType m_Type;
		public bool m_bIsBuff;
		public GameUnitData m_Modifiers;
		public float m_fDuration;
		public float m_fDotTickTime;
        /// <summary>
        /// When true, the slow is applied at full strength instead of being scaled by the unit's
        /// Slow resistance.
        /// </summary>
        public bool m_bIgnoreResistances = false;
        /// <summary>
        /// Allows a movement slow to reach 0 instead of stopping at the 0.1 floor. Set leaves this
        /// flag unchanged.
        /// </summary>
        public bool m_CanFreezeInPlace = false;
		public StatusModifierData(ModifierType type, bool bIsBuff) 
		{
			m_Type = type;
			m_bIsBuff = bIsBuff;
		}

		public void Set(ModifierType type, bool isBuff, GameUnitData unitModifiers, float fDuration, float fDotTickTime, bool ignoreResistances)
		{
			m_Type = type;
			m_bIsBuff = isBuff;
			m_Modifiers = unitModifiers;
			m_fDuration = fDuration;
			m_fDotTickTime = fDotTickTime;
            m_bIgnoreResistances = ignoreResistances;
		}
    }

    /// <summary>
    /// A duration equal to this value never expires. The duration timer is not advanced, and
    /// ShouldBeRemoved never returns true for it.
    /// </summary>
    const float LastsForever = 0.0f;
    protected float m_fDurationTimer = 0.0f;
    protected float m_fTickTime = 0.0f;

    protected GameUnit m_EffectedUnit;
    protected StatusModifierData m_Data;

    protected GameUnitData m_OriginalGameUnitData;

    public StatusModifier(StatusModifierData data, GameUnit effectedUnit)
    {
        m_EffectedUnit = effectedUnit;
        m_Data = data;

        // The snapshot is taken before PerformModification, so it holds the unit's values from
        // before this modifier.
        m_OriginalGameUnitData = new GameUnitData(m_EffectedUnit.m_Data);

        PerformModification(true);
    }

    public ModifierType Type
    {
        get { return m_Data.m_Type; }
    }

    public bool IsBuff
    {
        get { return m_Data.m_bIsBuff; }
    }

    public float TickTime
    {
        get { return m_Data.m_fDotTickTime; }
    }

    public bool IsDot()
    {
        // A nonzero tick time makes this a damage-over-time effect, reapplied every TickTime
        // seconds.
        return (m_Data.m_fDotTickTime != 0.0f);
    }

    public StatusModifierData Data
    {
        get { return m_Data; }
    }

    public float MovementSpeedMod
    {
        get { return m_Data.m_Modifiers.m_fMovementSpeed; }
    }

    public float ChanceToBeCritMod
    {
        get { return m_Data.m_Modifiers.m_fChanceToBeCrit;  }
    }

    /// <summary>
    /// Restarts the duration count, for example when the same effect is applied again.
    /// </summary>
    public void ResetTimer()
    {
        if (m_fDurationTimer != 0.0f)
        {
            m_fDurationTimer = 0.0f;
        }
    }

    public virtual void Update()
    {
        if (m_Data.m_fDuration != LastsForever)
        {
            m_fDurationTimer += UnityEngine.Time.deltaTime;
        }

        if (IsDot())
        {
            m_fTickTime += UnityEngine.Time.deltaTime;
            // Example: TickTime 0.5 with 0.2 s frames ticks when the timer reaches 0.6. The extra
            // 0.1 s is dropped because the timer resets to zero.
            if (m_fTickTime >= TickTime)
            {
                m_fTickTime = 0.0f;
                // Each tick runs the full application, so a movement-speed damage-over-time effect
                // also slows the unit again on every tick.
                PerformModification(true);
            }
        }

        if (ShouldBeRemoved())
        {
            // The duration check comes after the tick, so a tick due in the final frame is still
            // applied before removal.
            m_EffectedUnit.RemoveStatusModifier(this);
        }
    }

    bool ShouldBeRemoved()
    {
        bool bRemove = false;
        // Example: with a duration of 3, removal happens on the first frame in which the
        // accumulated time reaches 3 or more.
        if (m_fDurationTimer >= m_Data.m_fDuration && m_Data.m_fDuration != LastsForever)
        {
            bRemove = true;
            m_fDurationTimer = 0.0f;
        }

        return bRemove;
    }

    public void PerformModification(bool bApplying)
    {
        if (bApplying)
        {
            m_EffectedUnit.m_Data.m_fHealth -= m_Data.m_Modifiers.m_fDamage;
            m_EffectedUnit.m_Data.m_fEnergy -= m_Data.m_Modifiers.m_fEnergy;
            // Slow resistance is looked up for every modifier but used only in the movement-speed
            // branch.
            float resistanceVal = m_Data.m_bIgnoreResistances ? 1.0f : m_EffectedUnit.GetResistance(HitData.HitType.Slow);

            if (Type == ModifierType.Movement_Speed)
            {
                m_EffectedUnit.MovementSpeed -= m_Data.m_Modifiers.m_fMovementSpeed * resistanceVal;

                float lowestSpeed = m_Data.m_CanFreezeInPlace ? 0.0f : 0.1f;
                // The result is clamped: a slow can never push speed below 0.1, or below 0 when
                // m_CanFreezeInPlace is set.
                m_EffectedUnit.MovementSpeed = UnityEngine.Mathf.Max(lowestSpeed, m_EffectedUnit.MovementSpeed);
            }
        }
        else
        {
            // Current health and energy are copied into the snapshot first. The restore then keeps
            // damage already taken and reverts only the other fields, including movement speed.
            m_OriginalGameUnitData.m_fHealth = m_EffectedUnit.m_Data.m_fHealth;
            m_OriginalGameUnitData.m_fEnergy = m_EffectedUnit.m_Data.m_fEnergy;
            m_EffectedUnit.m_Data.Set(m_OriginalGameUnitData);
            m_EffectedUnit.MovementSpeed = m_OriginalGameUnitData.m_fMovementSpeed;
        }
    }
}
