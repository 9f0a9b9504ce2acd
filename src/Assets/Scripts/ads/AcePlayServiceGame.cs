using UnityEngine;

/// <summary>
/// The game's side of the play service (Game Center): who is signed in, achievements and scores.
/// </summary>
public class AcePlayServiceGame : MonoBehaviour {
	protected AcePlayService m_PlayService = null;

	public string UserName {
		get { return m_PlayService.GetUserName(); }
	}

	public string PlayServiceName {
		get { return m_PlayService.ServiceName(); }
	}

	public bool IsLoggedIn {
		get { return m_PlayService.IsLoggedIn(); }
	}

	protected virtual void Awake() {
		m_PlayService = new AcePlayService_GameCenter(this);
	}

	public void Connect() {
		m_PlayService.Connect();
	}

	public void ReportAchievement(string achievementName) {
		m_PlayService.ReportAchievement(achievementName);
	}

	public void SubmitScore(string leaderboardName, int score) {
		m_PlayService.SubmitLeaderboardScore(leaderboardName, score);
	}

	public virtual void OnReceivedLeaderboard(AceLeaderboard leaderboard) {
		Debug.Log(PlayServiceName + " leaderboard " + leaderboard.Id + ": score " + leaderboard.Score + ", rank " + leaderboard.Rank);
	}
}
