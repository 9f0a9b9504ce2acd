/*
 * Base play-service class whose virtual members are mostly empty or return fixed defaults, such as
 * not logged in and the name "Developer", so it works where no real service exists. Subclasses
 * override what their platform supports. It keeps one optional result callback per
 * PlayServiceEventType, and subclasses raise them through the protected Invoke methods. The
 * constructor fills the callback table, then calls StartService and SetupCallbacks in that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcePlayService {
	public delegate void OnPlayServiceResultReceived(AcePlayServiceResult result);
	public delegate void OnLeaderboardDataReceived(AceLeaderboard leaderBoard);

	public enum PlayServiceEventType {
		Player_Connected = 0,
		Player_Disconnected,
		Player_Loaded,
		Achievements_Updated,
		Score_Submitted,
		Leaderboards_Loaded,
		Achievements_Loaded,

		/// <summary>
		/// Must stay last: its value is the count of real events, used to fill the callback table.
		/// </summary>
		NUM_EVENTS,
	}

	public enum State {
		Connected,
		Disconnected,
	}

	protected const string RateNowTextKey = "Rate_Now";
	protected const string RateLaterTextKey = "Rate_Later";
	protected const string RateNeverTextKey = "Rate_Never";
	public const string HasBeenRatedKey = "HasBeenRated";
	/// <summary>
	/// Shared PlayerPrefs keys; HasBeenRatedKey is written by the Game Center rating popup.
	/// </summary>
	public const string RatingCounterKey = "RatingCounter";
	protected AcePlayServiceGame m_Game = null;
    protected State m_CurrentState = State.Disconnected;
	private Dictionary<PlayServiceEventType, OnPlayServiceResultReceived> m_PlayServiceResultCallbacks = new Dictionary<PlayServiceEventType, OnPlayServiceResultReceived>();

	public AcePlayService(AcePlayServiceGame game) {
		m_Game = game;
		// Every event gets a null entry up front, so the Invoke methods can index the dictionary
		// without a missing-key exception.
		for (int i = 0; i < (int)PlayServiceEventType.NUM_EVENTS; ++i) {
			m_PlayServiceResultCallbacks.Add((PlayServiceEventType)i, null);
		}
		// These virtual calls run before a subclass constructor body, so overrides must not depend
		// on fields that body sets.
		StartService();
		SetupCallbacks();
	}

	protected virtual void SetupCallbacks() {
		
	}

	public virtual void AddListener(PlayServiceEventType serviceEvent, OnPlayServiceResultReceived cb) {
		// Replaces rather than adds: only the last callback set for each event is kept, and
		// passing null removes it.
		m_PlayServiceResultCallbacks[serviceEvent] = cb;
	}

	protected virtual void StartService() {
		
	}

	public virtual void Connect() {
			
	}

	public virtual void Disconnect() {
	}

	public virtual void DisplayMessage(string title, string message) {
		
	}

	/// <summary>
	/// The default reports not logged in; subclasses decide from their own state.
	/// </summary>
	public virtual bool IsLoggedIn() {
		return false;
	}

	public virtual string ServiceName() {
		return "UnityEditor";
	}

	public virtual void ShowRatingPopup(string title, string text, string url) {
		
	}

	public virtual string GetUserName() {
		return "Developer";
	}

	public virtual void ShowLeaderboardsUI() {

	}

	public virtual void ShowLeaderboard(string leaderboardName) {
		
	}

	public virtual void SubmitLeaderboardScore(string leaderboardName, int score) {
			
	}

	public virtual void LoadLeaderboards() {
			
	}

	public virtual void GetLeaderboardScore(string leaderboardId) {
			
	}

	public virtual void ShowAchievementsUI() {
		
	}

	public virtual void ReportAchievement(string achievementName) {
			
	}

	public virtual void IncrementAchievement(string achievementName, int numSteps) {
			
	}

	public virtual void RevealAchievement(string achievementName) {
			
	}

	public virtual void LoadAchievements() {
			
	}

	#region Unity Callbacks
	protected virtual void OnPlayerConnected() {
		
	}
	
	protected virtual void OnPlayerDisconnected() {
		
	}
	
	protected virtual void OnPlayerInfoLoaded(CEvent e) {
		
	}
	
	protected virtual void OnAchievmentsLoaded(CEvent e) {
		
	}
	
	protected virtual void OnAchievmentUpdated(CEvent e) {
		
	}

	protected virtual void OnLeaderBoardsLoaded(CEvent e) {
		
	}

	protected virtual void OnScoreSubmited(CEvent e) {
		
	}
	#endregion

	/// <summary>
	/// Each helper looks up the callback for one event and passes the result to it.
	/// </summary>
	protected void InvokeOnPlayerConnected(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Player_Connected], result);
	}

	protected void InvokeOnPlayerDisconnected(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Player_Disconnected], result);
	}

	protected void InvokeOnPlayerLoaded(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Player_Loaded], result);
	}

	protected void InvokeOnAchievementsUpdated(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Achievements_Updated], result);
	}

	protected void InvokeOnScoreSubmitted(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Score_Submitted], result);
	}

	protected void InvokeOnLeaderboardsLoaded(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Leaderboards_Loaded], result);
	}
	
	protected void InvokeOnAchievementsLoaded(AcePlayServiceResult result) {
		InvokeCallback(m_PlayServiceResultCallbacks[PlayServiceEventType.Achievements_Loaded], result);
	}

	/// <summary>
	/// Skips the call when no listener was set for that event.
	/// </summary>
	private void InvokeCallback(OnPlayServiceResultReceived cb, AcePlayServiceResult result) {
		if (cb != null) {
			cb(result);
		}
	}
}
