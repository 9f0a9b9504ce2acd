/// <summary>
/// The player's score on a leaderboard, as loaded from the play service.
/// </summary>
public class AceLeaderboard {
	public string Id;
	public long Score;
	public int Rank;

	public AceLeaderboard(ISN_PlayerScoreLoadedResult result) {
		Id = result.leaderboardId;
		Score = result.score;
		Rank = result.rank;
	}
}
