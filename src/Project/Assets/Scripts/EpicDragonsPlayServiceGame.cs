using UnityEngine;

public class EpicDragonsPlayServiceGame : AcePlayServiceGame
{
    //consts
    private const string LevelsCreatedLeaderboard = "leaderboard_levels_created";
    private const string CreepsKilledLeaderboard = "leaderboard_creeps_killed";
    private const string NumLevelsCreatedKey = "NumLevelsCreated";
    private const string NumCreepsKilledKey = "NumCreepsKilled";

    //public functions
    public void IncreaseNumLevelsCreated( )
    {
        int numLevelsCreated = PlayerPrefs.GetInt( NumLevelsCreatedKey, 0 ) + 1;
        PlayerPrefs.SetInt( NumLevelsCreatedKey, numLevelsCreated );
        PlayerPrefs.Save();

        SubmitScore( LevelsCreatedLeaderboard, numLevelsCreated );
    }

    public void IncreaseNumCreepsKilled( int numKilled )
    {
        int numCreepsKilled = PlayerPrefs.GetInt( NumCreepsKilledKey, 0 ) + numKilled;
        PlayerPrefs.SetInt( NumCreepsKilledKey, numCreepsKilled );
        PlayerPrefs.Save();

        SubmitScore( CreepsKilledLeaderboard, numCreepsKilled );
    }
}
