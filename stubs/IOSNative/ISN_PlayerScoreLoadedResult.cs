// Stand-in for the iOS native plug-in's ISN_PlayerScoreLoadedResult: the local player's score on a
// leaderboard (its best submitted score, 0 and rank 0 if none) and rank.
public class ISN_PlayerScoreLoadedResult : ISN_Result
{
    public string leaderboardId;
    public long score;
    public int rank;
}
