/*
 * A wave stays in its not-started state until its start time, showing a 3-2-1 countdown, and then
 * turns active. Once active it waits m_fWaitTimeBeforeStart, shows an optional start tutorial,
 * then spawns one creep of its type every interval through SpawnCreep until the count is reached.
 * It then marks itself finished. StartWave shows any warning and grants its bonus currency and
 * food. GiveReward pays the end reward once. The tutorial methods use the Tutorials object passed
 * to the Set methods.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreepWave : AceEntityWave
{
    public struct WaveReward
    {
        public int m_Score;
        public int m_Currency;
        public int m_Food;

        public WaveReward(int Score, int Currency, int Food)
        {
            m_Score = Score;
            m_Currency = Currency;
            m_Food = Food;
        }
    }

    private class WarningData
    {
        public string WarningText;
        public int FoodGiven;
        public int CurrencyGiven;
    }

    public class TutorialData
    {
        public Tutorials.TutorialType Type;
        public float DelayInSeconds;

        public TutorialData(Tutorials.TutorialType type, float delay)
        {
            Type = type;
            DelayInSeconds = delay;
        }
    }

    /// <summary>
    /// Used both as the default pre-spawn wait and as the length of the countdown, in seconds.
    /// </summary>
    private const float DefaultWaitTimeBetweenWaves = 3f;

    private WarningData m_WarningData;

    protected float m_fTimeBetweenCreepsInSecs;
    protected float m_fCreepSpawnTimer;
    protected float m_fCreepScaleModifier;
    protected float m_fWaitTimeBeforeStart;

    protected WaveReward m_Reward;
    protected bool m_bGivenReward;
    protected bool m_bCountingDownText;

    public Creep.CreepType   m_Type;
    public GameUnitData     m_CreepModifiers;
    protected int m_NumCreepsCreated;

    protected Tutorials m_Tutorials;
    protected TutorialData m_StartWaveTutorial;
    protected TutorialData m_CompletedWaveTutorial;

    /// <summary>
    /// Schedules by start time, while the other overloads pass a wave ID to the base.
    /// </summary>
    public CreepWave(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, float fStartingTime, AceLevelController world, int pathIndex)
        : base(fStartingTime, world, pathIndex)
    {
        m_fStartSpawningTime = fStartingTime;
        Init(type, nNumEntities, fTimeBetweenCreepsInSecs, DefaultWaitTimeBetweenWaves);
    }

    public CreepWave(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, int waveID, AceLevelController world, int pathIndex)
        : base(waveID, world, pathIndex)
    {
        Init(type, nNumEntities, fTimeBetweenCreepsInSecs, DefaultWaitTimeBetweenWaves);
    }

    public CreepWave(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, float fWaitTimeBeforeStart, int waveID, AceLevelController world, int pathIndex)
        : base(waveID, world, pathIndex)
    {
        Init(type, nNumEntities, fTimeBetweenCreepsInSecs, fWaitTimeBeforeStart);
    }

    /// <summary>
    /// The modifiers start from a new GameUnitData and add the given values through its + operator.
    /// </summary>
    public CreepWave(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, GameUnitData creepModifiers, int waveID, AceLevelController world, int pathIndex)
        : base(waveID, world, pathIndex)
    {
        Init(type, nNumEntities, fTimeBetweenCreepsInSecs, DefaultWaitTimeBetweenWaves);

        m_CreepModifiers = new GameUnitData();
        m_CreepModifiers += creepModifiers;
    }

    public CreepWave(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, float fWaitTimeBeforeStart, GameUnitData creepModifiers, int waveID, AceLevelController world, int pathIndex)
        : base(waveID, world, pathIndex)
    {
        // Here the wait argument sets the base start-spawn time, while Init receives the default
        // wait.
        m_fStartSpawningTime = fWaitTimeBeforeStart;
        Init(type, nNumEntities, fTimeBetweenCreepsInSecs, DefaultWaitTimeBetweenWaves);

        m_CreepModifiers = new GameUnitData();
        m_CreepModifiers += creepModifiers;
    }

    /// <summary>
    /// Init is not called, so type, creep count and wave length keep their defaults. CreepType and
    /// AllCreepsSpawned are virtual.
    /// </summary>
    public CreepWave(float fTimeBetweenCreepsInSecs, int waveID, AceLevelController world, int pathIndex) : base(waveID, world, pathIndex)
    {
        m_fCreepSpawnTimer = m_fTimeBetweenCreepsInSecs = fTimeBetweenCreepsInSecs;
        m_fWaitTimeBeforeStart = DefaultWaitTimeBetweenWaves;

        m_bGivenReward = false;
    }

    //Readonly access to wave reward
    public int ScoreReward
    {
        get { return m_Reward.m_Score; }
    }

    public int CurrencyReward
    {
        get { return m_Reward.m_Currency; }
    }

    public int FoodReward
    {
        get { return m_Reward.m_Food; }
    }

    public float WaitTimeBeforeStart
    {
        get { return m_fWaitTimeBeforeStart; }
    }

    public WaveReward Reward
    {
        set { m_Reward = value; }
        get { return m_Reward; }
    }

    //Readwrite access to creep modifier
    public float CreepScaleModifier
    {
        get { return m_fCreepScaleModifier; }
        set { m_fCreepScaleModifier = value; }
    }

    protected virtual Creep.CreepType CreepType
    {
        get { return m_Type; }
    }

    protected virtual GameUnitData CreepModifiers
    {
        get { return m_CreepModifiers; }
    }

    /// <summary>
    /// Both paths are looked up by the wave's path index, so that index must be in range of the
    /// level's path lists.
    /// </summary>
    public AcePath WalkingPath
    {
        get { return m_World.WalkingPaths[m_nPathIndex]; }
    }

    public AcePath FlyingPath
    {
        get { return m_World.FlyingPaths[m_nPathIndex]; }
    }

    public void SetStartWaveTutorial(Tutorials tutorial, Tutorials.TutorialType type, float delaySeconds)
    {
        m_Tutorials = tutorial;
        m_StartWaveTutorial = new TutorialData(type, delaySeconds);
    }

    public void SetCompletedWaveTutorial(Tutorials tutorial, Tutorials.TutorialType type, float delaySeconds)
    {
        m_Tutorials = tutorial;
        m_CompletedWaveTutorial = new TutorialData(type, delaySeconds);
    }

    /// <summary>
    /// Starting the spawn timer at the interval makes the first creep spawn on the first active
    /// frame after the wait. With 2s between 5 creeps, the wave length is 10s. A negative wait
    /// becomes positive, so -3 becomes 3.
    /// </summary>
    protected virtual void Init(Creep.CreepType type, uint nNumEntities, float fTimeBetweenCreepsInSecs, float fWaitTimeBeforeStart)
    {
        m_Type = type;
        m_nNumEntities = nNumEntities;
        m_fCreepSpawnTimer = m_fTimeBetweenCreepsInSecs = fTimeBetweenCreepsInSecs;

        m_fWaveLengthInSecs = fTimeBetweenCreepsInSecs * m_nNumEntities;
        m_fWaitTimeBeforeStart = Mathf.Abs(fWaitTimeBeforeStart);

        m_bGivenReward = false;
    }

    /// <summary>
    /// The start tutorial fires once, on the frame the wait crosses zero, because later frames take
    /// the spawn branch.
    /// </summary>
    protected override void UpdateActiveState()
    {
        if (m_fWaitTimeBeforeStart > 0f)
        {
            m_fWaitTimeBeforeStart -= UnityEngine.Time.deltaTime;

            if (m_fWaitTimeBeforeStart <= 0f && m_StartWaveTutorial != null)
            {
                m_World.StartCoroutine(ShowTutorial(m_StartWaveTutorial));
            }
        }
        else
        {
            m_fCreepSpawnTimer += UnityEngine.Time.deltaTime;

            if (m_fCreepSpawnTimer >= m_fTimeBetweenCreepsInSecs)
            {
                // Resetting to zero instead of subtracting drops any overshoot, so the gap between
                // spawns is at least the interval.
                m_fCreepSpawnTimer = 0;
                SpawnCreep(CreepType, CreepModifiers);
                m_NumCreepsCreated++;
                if (AllCreepsSpawned()) SetStatus(EntityWaveStatus.Finished);
            }
        }
    }

    /// <summary>
    /// Only positive amounts add a line. "Incoming" with food 10 and currency 0 becomes
    /// "Incoming\nFOOD GIVEN: 10". The amounts are paid out in StartWave.
    /// </summary>
    public void SetWarning(string warningText, int currencyGiven, int foodGiven)
    {
        m_WarningData = new WarningData();

        m_WarningData.WarningText = warningText;
        if (foodGiven > 0)
        {
            m_WarningData.WarningText += "\nFOOD GIVEN: " + foodGiven;
        }

        if (currencyGiven > 0)
        {
            m_WarningData.WarningText += "\nMONEY GIVEN: " + currencyGiven;
        }

        m_WarningData.CurrencyGiven = currencyGiven;
        m_WarningData.FoodGiven = foodGiven;
    }

    /// <summary>
    /// Compares against the count set by Init. A count of 0 still spawns one creep, because the
    /// check runs after each spawn.
    /// </summary>
    protected virtual bool AllCreepsSpawned()
    {
        return (m_NumCreepsCreated >= m_nNumEntities);
    }

    protected override void OnWaveActive()
    {
        base.OnWaveActive();
        m_World.InGameUI.HidePortalLocator(false, m_World.WalkingPaths[m_nPathIndex].StartPoint);
    }

    /// <summary>
    /// Within 3s of the start time the countdown starts once. The coroutine sets
    /// m_bCountingDownText before its first yield, and StartCoroutine runs that part immediately,
    /// so later frames skip this.
    /// </summary>
    protected override void UpdateNotStartedState()
    {
        if (m_fTimePassed >= m_fStartSpawningTime)
        {
            SetStatus(EntityWaveStatus.Active);
            m_fTimePassed = 0f;
            m_World.StartCoroutine(HidePortalLocator(0f, false));
        }

        if (!m_bCountingDownText && (m_fStartSpawningTime - m_fTimePassed) <= DefaultWaitTimeBetweenWaves)
        {
            m_World.StartCoroutine(CountDownSecondsText((int)DefaultWaitTimeBetweenWaves));
        }
    }

    private IEnumerator CountDownSecondsText(int numSeconds)
    {
        m_bCountingDownText = true;
        string textToShow = string.Empty;

        // Shows 3, 2, 1, then GO!, one message per second, four in all for the default.
        for (int i = numSeconds; i >= 0; --i)
        {
            textToShow = i > 0 ? i.ToString() : "GO!";
            m_World.InGameUI.MessageQueue.ActivateText(0, textToShow, Color.white, 1.0f);

            yield return new WaitForSeconds(1.0f);
        }
    }

    public override void StartWave()
    {
        base.StartWave();
        // The warning's bonus currency and food are granted each time StartWave runs while a
        // warning is set.
        if (m_WarningData != null)
        {
            m_World.InGameUI.MessageQueue.ActivateText(0, m_WarningData.WarningText, Color.yellow, 6.0f);

            m_World.Currency += m_WarningData.CurrencyGiven;
            m_World.Food += (ulong)m_WarningData.FoodGiven;

            AceSound.PlayOneShot(SoundBank.Audio, AceLevelController.Sounds.GetSound(SoundBank.Sounds.Warning_Wave), true);
        }
        m_World.StartCoroutine(HidePortalLocator(0f, false));
    }

    private IEnumerator HidePortalLocator(float delayTime, bool hide)
    {
        yield return new WaitForSeconds(delayTime);
        m_World.InGameUI.HidePortalLocator(hide, m_World.WalkingPaths[m_nPathIndex].StartPoint);
    }

    /// <summary>
    /// Pays score, currency and food once; later calls return false. Food goes through the in-game
    /// UI with a callback instead of straight to the level.
    /// </summary>
    public bool GiveReward(Vector3 rewardSpawnPos)
    {
        if (m_bGivenReward)
        {
            return false;
        }

        m_bGivenReward = true;

        m_World.Score += m_Reward.m_Score;
        m_World.Currency += m_Reward.m_Currency;
        if (m_Reward.m_Food > 0)
        {
            m_World.InGameUI.SetFoodRewardData(rewardSpawnPos, m_Reward.m_Food, FoodRewardAcquired);
        }

        return true;
    }

    private void FoodRewardAcquired(int foodAmount)
    {
    }

    public void ShowCompletedWaveTutorial()
    {
        if (m_CompletedWaveTutorial != null)
        {
            m_World.StartCoroutine(ShowTutorial(m_CompletedWaveTutorial));
        }
    }

    /// <summary>
    /// The Set methods assign m_Tutorials at the same time as the TutorialData, so m_Tutorials is
    /// set whenever this runs.
    /// </summary>
    private IEnumerator ShowTutorial(TutorialData data)
    {
        yield return new WaitForSeconds(data.DelayInSeconds);

        m_Tutorials.OnDisplayTutorial(data.Type);
    }
}
