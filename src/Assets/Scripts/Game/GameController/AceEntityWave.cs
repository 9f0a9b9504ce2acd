using UnityEngine;

/// <summary>
/// A wave of entities that come out of one spawn portal. After it is started it waits its starting
/// time (NotStarted), then spawns its entities (Active) until all of them are out (Finished).
/// The WaveManager updates it every frame.
/// </summary>
public abstract class AceEntityWave
{
    public enum EntityWaveStatus
    {
        Inactive,
        NotStarted,
        Active,
        Finished
    }

    protected AceLevelController m_World;
    protected int m_nWaveID = 0;
    protected int m_nPathIndex = 0;
    protected int m_nSpawnPortalId = -1;
    protected uint m_nNumEntities = 0;
    protected float m_fStartSpawningTime = 0f;
    protected float m_fTimePassed = 0f;
    protected float m_fWaveLengthInSecs = 0f;

    private EntityWaveStatus m_Status = EntityWaveStatus.Inactive;

    public AceEntityWave(float fStartingTime, AceLevelController world, int pathIndex)
    {
        m_fStartSpawningTime = fStartingTime;
        m_World = world;
        m_nPathIndex = pathIndex;
    }

    public AceEntityWave(int waveID, AceLevelController world, int pathIndex)
    {
        m_nWaveID = waveID;
        m_World = world;
        m_nPathIndex = pathIndex;
    }

    public EntityWaveStatus Status
    {
        get { return m_Status; }
    }

    public int WaveID
    {
        get { return m_nWaveID; }
    }

    /// <summary>
    /// Seconds after the wave is started before it begins spawning.
    /// </summary>
    public float StartSpawningTime
    {
        get { return m_fStartSpawningTime; }
        set { m_fStartSpawningTime = value; }
    }

    /// <summary>
    /// Id (colour) of the portal the entities come out of, shown on their health bars.
    /// </summary>
    public int SpawnPortalId
    {
        get { return m_nSpawnPortalId; }
        set { m_nSpawnPortalId = value; }
    }

    public virtual void StartWave()
    {
        m_fTimePassed = 0f;
        SetStatus(EntityWaveStatus.NotStarted);
    }

    public void Update()
    {
        if (m_Status == EntityWaveStatus.Inactive || m_Status == EntityWaveStatus.Finished)
        {
            return;
        }

        m_fTimePassed += Time.deltaTime;

        if (m_Status == EntityWaveStatus.NotStarted)
        {
            UpdateNotStartedState();
        }
        else
        {
            UpdateActiveState();
        }
    }

    protected void SetStatus(EntityWaveStatus status)
    {
        m_Status = status;

        if (status == EntityWaveStatus.Active)
        {
            OnWaveActive();
        }
        else if (status == EntityWaveStatus.Finished)
        {
            OnWaveFinished();
        }
    }

    protected virtual void UpdateNotStartedState()
    {
        if (m_fTimePassed >= m_fStartSpawningTime)
        {
            m_fTimePassed = 0f;
            SetStatus(EntityWaveStatus.Active);
        }
    }

    protected virtual void UpdateActiveState() { }

    protected virtual void OnWaveActive()
    {
        Debug.Log("Wave " + m_nWaveID + " active at portal " + m_nSpawnPortalId);
    }

    protected virtual void OnWaveFinished()
    {
        Debug.Log("Wave " + m_nWaveID + " spawned all " + m_nNumEntities + " entities at portal " + m_nSpawnPortalId);
    }

    /// <summary>
    /// Creates a creep of the type at the start of this wave's path, walking (or flying) to its end.
    /// Modifiers, when given, hold the creep's health and speed.
    /// </summary>
    protected Creep SpawnCreep(Creep.CreepType type, GameUnitData creepModifiers)
    {
        GameEntityFactory factory = AceLevelController.EntityFactory;

        CreepData creepData = factory.CreateCreepData(type);
        if (creepModifiers != null)
        {
            creepData.m_Health = creepModifiers.m_fHealth;
            creepData.m_Speed = creepModifiers.m_fMovementSpeed;
        }
        creepData.m_SpawnPortalId = m_nSpawnPortalId;

        bool isFlyer = factory.m_CreepTypes[(int)type].GetComponent<Creep>().IsFlyer;
        AcePath path = isFlyer ? m_World.FlyingPaths[m_nPathIndex] : m_World.WalkingPaths[m_nPathIndex];

        Creep creep = factory.CreateCreep(type, path.StartPoint, Quaternion.identity, creepData,
                                          m_World.FindPath(path.StartPoint, path.EndPoint, isFlyer));
        if (creep != null)
        {
            creep.Wave = this as CreepWave;
            m_World.m_WaveManager.OnCreepSpawned(creep.Wave, creep);
        }

        return creep;
    }
}
