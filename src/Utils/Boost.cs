/*
 * Holds the booster kinds and the fixed amounts for the lives and starting gold boosts.
 */
using UnityEngine;
 
public class Boost : MonoBehaviour 
{	
    public const int LivesBooster = 3;
    public const int StartingGoldBooster = 15;
    
    public enum BoostType
    {
        Lives,
        StartingGold,
        CrystalDoubler,
        StartGame,
    }
}
