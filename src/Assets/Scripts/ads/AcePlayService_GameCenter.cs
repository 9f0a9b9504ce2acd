/*
 * Game Center version of the play service: it starts GameCenterManager, subscribes to its named
 * events and maps the base class operations onto GameCenterManager calls. Login state comes only
 * from the authentication event. Leaderboard score results are wrapped and handed to the game
 * object given at construction. The rating popup records in PlayerPrefs whether the player chose
 * to rate later. Achievement events are only logged.
 */
using UnityEngine;


public class AcePlayService_GameCenter : AcePlayService {
	private bool m_IsInitialized;
	private OnLeaderboardDataReceived m_LeaderboardDataReceivedCB;

	public AcePlayService_GameCenter(AcePlayServiceGame game) : base (game) {}

	protected override void StartService() {
		GameCenterManager.init();
	}

	protected override void SetupCallbacks() {
		// The event names must match the strings GameCenterManager dispatches; if one does not
		// match, its handler is never called.
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", new DataEventHandlerFunction(OnAchievmentsLoaded));
		GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", new DataEventHandlerFunction(OnAchievementProgress));
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset", new EventHandlerFunction(OnAchievementsReset));
		GameCenterManager.dispatcher.addEventListener("game_center_leader_board_score_loaded", new DataEventHandlerFunction(OnLeaderBoarScoreLoaded));
		GameCenterManager.dispatcher.addEventListener("game_center_player_authenticated", new EventHandlerFunction(OnAuth));
	}
	
	public override bool IsLoggedIn() {
		// False until the authenticated event arrives; nothing sets it back.
		return m_IsInitialized;
	}
	
	public override string ServiceName() {
		return "GameCenter";
	}

	public override void ShowRatingPopup(string title, string text, string url) {
		IOSRateUsPopUp popUp = IOSRateUsPopUp.Create(title,
		                                             text,
		                                             AceTranslator.Translate(RateNowTextKey),
		                                             AceTranslator.Translate(RateLaterTextKey),
		                                             AceTranslator.Translate(RateNeverTextKey));
		// The popup reports the chosen button text through its complete event, which
		// onRatePopUpClose handles.
		popUp.addEventListener("complete", new DataEventHandlerFunction(onRatePopUpClose));
	}
	
	private void onRatePopUpClose(CEvent e) {
		((e.dispatcher) as IOSRateUsPopUp).removeEventListener("complete", new DataEventHandlerFunction(onRatePopUpClose));
		string data = e.data.ToString();
		
		// Stores 0 only when the text equals the translated later text, otherwise 1: choosing
		// later gives 0, and choosing now or never gives 1.
		PlayerPrefs.SetInt(HasBeenRatedKey, data == AceTranslator.Translate(RateLaterTextKey) ? 0 : 1);
	}
	
	public override string GetUserName() {
		// Stays empty when GameCenterManager has no player.
		string userName = string.Empty;
		if (GameCenterManager.player != null) {
			userName = GameCenterManager.player.alias;
		}
		return userName;
	}

	public override void ShowLeaderboardsUI() {
		GameCenterManager.showLeaderBoards();
	}

	public override void ShowLeaderboard(string leaderboardName) {
		GameCenterManager.showLeaderBoard(leaderboardName);
	}
	
	public override void SubmitLeaderboardScore(string leaderboardName, int score) {
		GameCenterManager.reportScore(score, leaderboardName);
	}

	public override void GetLeaderboardScore(string leaderboardId) {
		// Always asks for the current player's all-time global score; the answer comes back
		// through OnLeaderBoarScoreLoaded.
		GameCenterManager.loadCurrentPlayerScore(leaderboardId, GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL);
	}

	public override void ShowAchievementsUI() {
		GameCenterManager.showAchievements();
	}

	public override void ReportAchievement(string achievementName) {
		// A full report submits progress 100.
		GameCenterManager.submitAchievement(100f, achievementName, true);
	}
	
	public override void IncrementAchievement(string achievementName, int numSteps) {
		// Adds numSteps to the progress already held; for example, 40 plus 10 submits 50.
		GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(achievementName)  + numSteps, achievementName, true);
	}

	protected override void OnAchievmentsLoaded(CEvent e) {
		Debug.Log("Achievemnts was loaded from IOS Game Center");
		foreach(AchievementTemplate tpl in GameCenterManager.achievements) {
			Debug.Log(tpl.id + ":  " + tpl.progress);
		}
	}
	
	private void OnAchievementsReset() {
		Debug.Log("All Achievemnts were reseted");
	}
	
	private void OnAchievementProgress(CEvent e) {
		Debug.Log("OnAchievementProgress");
		ISN_AcheivmentProgressResult result = e.data as ISN_AcheivmentProgressResult;
		if (result.IsSucceeded) {
			AchievementTemplate tpl = result.info;
			Debug.Log(tpl.id + ":  " + tpl.progress.ToString() );
		}
	}
	
	private void OnLeaderBoarScoreLoaded(CEvent e) {
		ISN_PlayerScoreLoadedResult result = e.data as ISN_PlayerScoreLoadedResult;
		if (result != null) {
			// Hands the wrapped score to the game; nothing is returned to the caller of
			// GetLeaderboardScore.
			m_Game.OnReceivedLeaderboard(new AceLeaderboard(result));
		} else {
			Debug.LogError("OnLeaderBoarScoreLoaded failed. Null leaderboard data returned");
		}
	}
	
	private void OnAuth() {
		m_IsInitialized = true;
	}

	public override void DisplayMessage(string title, string message) {
		IOSNativePopUpManager.showMessage(title, message);
	}
}
