using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Values of the creeps (magic for killing them) and the results of a level: the crystals earned,
/// shown in the ResultsMenu and given to the player, the stars kept and the next level unlocked.
/// </summary>
public class ScoreCalculator : MonoBehaviour
{
    public float m_CoinsPerHealth = 0.05f;
    public float m_CrystalsPerHealth = 0.01f;
    public float m_SpeedValueModifier = 0.5f;      // how much more a fast creep is worth

    public int m_ScorePerCrystal = 100;
    public int m_CrystalsPerLife = 5;
    public int m_CrystalsPerStar = 10;
    public float m_MaxPathModifier = 2.0f;         // for making the creeps' paths longer
    public float m_RankingModifierStep = 0.25f;    // more for each ranking above bronze
    public float m_CrystalDoublerModifier = 2.0f;

    private AceLevelController m_World;
    private int m_nStartingLives = 1;
    private int m_nStartingPathLength = 0;

    /// <summary>
    /// Called once the level's paths are made; remembers the lives and how long the paths are at the start.
    /// </summary>
    public void Init(AcePathManager pathManager)
    {
        m_World = (AceLevelController)FindObjectOfType(typeof(AceLevelController));
        m_nStartingLives = Mathf.Max(1, m_World.Lives);
        m_nStartingPathLength = GetPathLength(pathManager);
    }

    public int GetCreepCoinValue(float maxHealth, float maxSpeed)
    {
        return Mathf.Max(1, (int)(maxHealth * m_CoinsPerHealth * (1 + maxSpeed * m_SpeedValueModifier)));
    }

    public int GetCreepCrystalValue(float maxHealth, float maxSpeed)
    {
        return (int)(maxHealth * m_CrystalsPerHealth * (1 + maxSpeed * m_SpeedValueModifier));
    }

    /// <summary>
    /// Works out the results of the finished level (won when lives are left), shows them in the
    /// results menu and keeps the player's progress.
    /// </summary>
    public void CalculateScore(List<Tower> towers, AcePathManager pathManager, int numStarsEarned, int lives, PersistentData persistent)
    {
        ResultsMenu results = m_World.ResultsMenu;
        bool won = lives > 0;
        int crystalsEarned = GameDefines.CrystalsEarnedFromLosing;

        // the food of the level is the player's crystals: keep what was spent or picked up,
        // but not in a play test, which leaves them as they were
        if (!persistent.IsPlayTest)
        {
            if (m_World.Food > persistent.NumCrystals)
            {
                persistent.DepositCrystals((int)(m_World.Food - persistent.NumCrystals));
            }
            else
            {
                persistent.WithdrawCrystals((int)(persistent.NumCrystals - m_World.Food));
            }
        }

        int dragonsValue = 0;
        for (int i = 0; i < towers.Count; i++)
        {
            dragonsValue += towers[i].MoneyValue;
        }

        results.AddScoreValue("Score", m_World.Score);
        results.AddScoreValue("Dragons", dragonsValue);

        if (won)
        {
            AceLevelController.LevelRanking ranking = AceLevelController.GetLevelRanking(Mathf.Min(lives, m_nStartingLives), m_nStartingLives);
            float rankingModifier = 1.0f + m_RankingModifierStep * ((int)ranking - (int)AceLevelController.LevelRanking.Bronze);
            float pathModifier = GetPathModifier(pathManager);

            results.AddScoreValue("Lives", lives);
            results.AddScoreValue("Stars", numStarsEarned);
            results.AddScoreModifier("Path", pathModifier);
            results.AddScoreModifier(ranking.ToString(), rankingModifier);

            float crystals = (m_World.Score + dragonsValue) / m_ScorePerCrystal + lives * m_CrystalsPerLife + numStarsEarned * m_CrystalsPerStar;
            crystals *= pathModifier * rankingModifier;

            if (persistent.IsBoostUnlocked(Boost.BoostType.CrystalDoubler))
            {
                results.AddScoreModifier("Crystal Doubler", m_CrystalDoublerModifier);
                crystals *= m_CrystalDoublerModifier;
            }
            crystalsEarned = (int)crystals;

            if (persistent.IsPlayTest)
            {
                if (ranking == AceLevelController.LevelRanking.Gold)
                {
                    SavePerfectedLevel(persistent);
                }
            }
            else
            {
                SaveLevelProgress(numStarsEarned, persistent);
            }
        }

        // playing a level to test it earns nothing
        if (persistent.IsPlayTest)
        {
            crystalsEarned = 0;
        }

        results.SetNumStarsEarned(won ? numStarsEarned : 0);
        results.SetTotalCrystals(crystalsEarned);

        persistent.DepositCrystals(crystalsEarned);
        persistent.SavePlayerData();
    }

    /// <summary>
    /// Keeps the stars collected in the level and unlocks the next level of its world.
    /// </summary>
    private void SaveLevelProgress(int numStarsEarned, PersistentData persistent)
    {
        LevelMetaData metaData = m_World.MetaData;
        if (numStarsEarned > metaData.StarsCollected)
        {
            metaData.StarsCollected = numStarsEarned;
        }
        persistent.SetMetaData(metaData);

        int levelId = persistent.CurrentLevelId;
        int worldIndex = levelId / GameDefines.LevelsPerWorld;
        if (!persistent.IsCommunityLevel && levelId >= 0 && worldIndex < (int)EpicDragonsStoreProductStock.Themes.NUM_THEMES)
        {
            string world = ((EpicDragonsStoreProductStock.Themes)worldIndex).ToString();
            uint nextLevel = (uint)(levelId % GameDefines.LevelsPerWorld + 1);
            if (nextLevel > persistent.GetHighestUnlockedLevelByWorld(world))
            {
                persistent.SetHighestUnlockedLevel(nextLevel, world);
            }
        }
    }

    /// <summary>
    /// A play tested level won without losing a life is perfected (it may be uploaded): saved again so.
    /// </summary>
    private void SavePerfectedLevel(PersistentData persistent)
    {
        LevelSaveData levelData = m_World.LoadedLevelData;
        levelData.LevelSettings.HasBeenPerfected = true;

        if (!string.IsNullOrEmpty(persistent.LevelToLoadPath))
        {
            m_World.m_LevelIO.SaveLevel(persistent.LevelToLoadPath, levelData.LevelSettings, levelData.GridObjects);
        }
    }

    /// <summary>
    /// More crystals for having made the creeps walk a longer way than at the start.
    /// </summary>
    private float GetPathModifier(AcePathManager pathManager)
    {
        if (m_nStartingPathLength <= 0)
        {
            return 1.0f;
        }

        float modifier = (float)GetPathLength(pathManager) / m_nStartingPathLength;
        return Mathf.Clamp(modifier, 1.0f, m_MaxPathModifier);
    }

    /// <summary>
    /// Number of cells of all the walking paths.
    /// </summary>
    private int GetPathLength(AcePathManager pathManager)
    {
        int length = 0;
        for (int i = 0; i < pathManager.WalkingPaths.Count; i++)
        {
            AcePath path = pathManager.WalkingPaths[i];
            length += m_World.FindPath(path.StartPoint, path.EndPoint, false).Count;
        }
        return length;
    }
}
