/*
 * Holds fixed gameplay numbers plus the tower build and upgrade prices derived from them.
 */
using UnityEngine;

public class GameDefines 
{
    //consts
    public const string TutorialFinishedKey = "IsTutorialFinished";
    
    public const int CrystalsEarnedFromCreating = 25;
    public const int NumRequiredWaves = 4;
    public const int NumDragonTypesAllowedInBattle = 5;
    public const int NumStartingLives = 3;
    public const int NumStarsPerLevel = 3;
    public const int ExpertAimReq = 5;
    
    public const int MaxNumCreepWaves = 25;
    public const int LevelsPerWorld = 20;
    
    public const int CrystalsEarnedFromLosing = 10;
    public const int CrystalsEarnedFromWatchingAds = 100;

    public const float StartingSinkingSpikeTime = 60.0f;
    public const float MaxSinkingSpikeTime = 500.0f;

    public const float StartingCreepCrowHealth = 250.0f;
    public const float MaxCreepCrowHealth = 2000.0f;

    /// <summary>
    /// Indexed by the int value of Tower.TowerType, so the entries must follow that enum's order; a
    /// value of 9 or more throws IndexOutOfRangeException.
    /// </summary>
    private static int[] Price = { 10, 15, 25, 30, 20, 45, 40, 15, 65 };
    
    private const float UpgradeCostModifier = 0.5f;

    public static int GetTowerPrice(Tower.TowerType type)
    {
        return Price[(int)type];
    }

    public static int GetTowerUpgradePrice(Tower.TowerType type)
    {
        // Half the build price, truncated: a price of 15 gives 7.
        return (int) (GetTowerPrice( type ) * UpgradeCostModifier);
    }
}
