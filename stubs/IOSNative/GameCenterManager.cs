// Stand-in for the iOS native plug-in's GameCenterManager: Game Center as a plain local service. init
// signs in the local player (fixed name) and, on the next frame, dispatches that and the loaded
// achievements; achievement progress and each leaderboard's best score are kept in memory and read back
// through the same events the plug-in sends; the Game Center screens are printed.
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterManager
{
    public const string LocalPlayerAlias = "LocalPlayer";

    static EventDispatcher s_Dispatcher = new EventDispatcher();
    static GameCenterPlayerTemplate s_Player;
    static List<AchievementTemplate> s_Achievements = new List<AchievementTemplate>();
    static Dictionary<string, long> s_BestScores = new Dictionary<string, long>();

    public static EventDispatcher dispatcher
    {
        get { return s_Dispatcher; }
    }

    public static GameCenterPlayerTemplate player
    {
        get { return s_Player; }
    }

    public static List<AchievementTemplate> achievements
    {
        get { return s_Achievements; }
    }

    public static void init()
    {
        IOSNativeCallbacks.Post(Authenticate);
    }

    static void Authenticate()
    {
        if (s_Player == null)
        {
            s_Player = new GameCenterPlayerTemplate();
            s_Player.alias = LocalPlayerAlias;
        }
        s_Dispatcher.dispatch("game_center_player_authenticated", null);
        s_Dispatcher.dispatch("game_center_achievements_loaded", null);
    }

    public static void submitAchievement(float percent, string achievementId, bool notifyComplete)
    {
        ISN_AcheivmentProgressResult result = new ISN_AcheivmentProgressResult();
        if (s_Player != null)
        {
            AchievementTemplate tpl = FindAchievement(achievementId);
            if (tpl == null)
            {
                tpl = new AchievementTemplate();
                tpl.id = achievementId;
                s_Achievements.Add(tpl);
            }
            bool wasComplete = tpl.progress >= 100f;
            tpl.progress = Mathf.Max(tpl.progress, Mathf.Min(percent, 100f));
            if (notifyComplete && !wasComplete && tpl.progress >= 100f)
            {
                Debug.Log("[Game Center] Achievement completed: " + achievementId);
            }
            result.IsSucceeded = true;
            result.info = new AchievementTemplate();
            result.info.id = tpl.id;
            result.info.progress = tpl.progress;
        }
        IOSNativeCallbacks.Post(delegate() { s_Dispatcher.dispatch("game_center_achievement_progress", result); });
    }

    public static float getAchievementProgress(string achievementId)
    {
        AchievementTemplate tpl = FindAchievement(achievementId);
        return tpl != null ? tpl.progress : 0f;
    }

    public static void reportScore(int score, string leaderboardId)
    {
        if (s_Player == null)
        {
            Debug.Log("[Game Center] Score not reported, no player signed in: " + leaderboardId);
            return;
        }
        long best;
        if (!s_BestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            s_BestScores[leaderboardId] = score;
        }
    }

    public static void loadCurrentPlayerScore(string leaderboardId, GCBoardTimeSpan timeSpan, GCCollectionType collection)
    {
        ISN_PlayerScoreLoadedResult result = new ISN_PlayerScoreLoadedResult();
        result.IsSucceeded = s_Player != null;
        result.leaderboardId = leaderboardId;
        long best;
        if (result.IsSucceeded && s_BestScores.TryGetValue(leaderboardId, out best))
        {
            result.score = best;
            result.rank = 1;
        }
        IOSNativeCallbacks.Post(delegate() { s_Dispatcher.dispatch("game_center_leader_board_score_loaded", result); });
    }

    public static void showLeaderBoards()
    {
        Debug.Log("[Game Center] Leaderboards:");
        foreach (KeyValuePair<string, long> board in s_BestScores)
        {
            Debug.Log("  " + board.Key + ": " + board.Value);
        }
    }

    public static void showLeaderBoard(string leaderboardId)
    {
        long best;
        s_BestScores.TryGetValue(leaderboardId, out best);
        Debug.Log("[Game Center] Leaderboard " + leaderboardId + ": " + best);
    }

    public static void showAchievements()
    {
        Debug.Log("[Game Center] Achievements:");
        for (int i = 0; i < s_Achievements.Count; i++)
        {
            Debug.Log("  " + s_Achievements[i].id + ": " + s_Achievements[i].progress + "%");
        }
    }

    static AchievementTemplate FindAchievement(string achievementId)
    {
        for (int i = 0; i < s_Achievements.Count; i++)
        {
            if (s_Achievements[i].id == achievementId)
            {
                return s_Achievements[i];
            }
        }
        return null;
    }
}
