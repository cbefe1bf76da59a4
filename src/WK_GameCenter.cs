using System;
using System.Collections.Generic;
using UnityEngine;
using Ralrenix;

/// <summary>
/// Every report goes to the service, which refuses it while no user is signed in; the service
/// screens open only for a signed-in user. The callers' callbacks run once either way.
/// </summary>
public static class WK_GameCenter
{
    /// <summary>
    /// One score or achievement to report.
    /// </summary>
    public class LeaderBoardVO
    {
        public string leaderBoardID;
        /// <summary>
        /// -1 means nothing to report.
        /// </summary>
        public long value = -1;
    }

    /// <summary>
    /// Progress that completes an achievement.
    /// </summary>
    const long Completed = 100;

    static readonly string[] levelAchievements =
    {
        WK_GooglePlayGamesConstants.achievement_level_1, WK_GooglePlayGamesConstants.achievement_level_2,
        WK_GooglePlayGamesConstants.achievement_level_3, WK_GooglePlayGamesConstants.achievement_level_4,
        WK_GooglePlayGamesConstants.achievement_level_5, WK_GooglePlayGamesConstants.achievement_level_6,
        WK_GooglePlayGamesConstants.achievement_level_7, WK_GooglePlayGamesConstants.achievement_level_8,
        WK_GooglePlayGamesConstants.achievement_level_9, WK_GooglePlayGamesConstants.achievement_level_10,
        WK_GooglePlayGamesConstants.achievement_level_11, WK_GooglePlayGamesConstants.achievement_level_12,
        WK_GooglePlayGamesConstants.achievement_level_13, WK_GooglePlayGamesConstants.achievement_level_14,
        WK_GooglePlayGamesConstants.achievement_level_15, WK_GooglePlayGamesConstants.achievement_level_16,
        WK_GooglePlayGamesConstants.achievement_level_17, WK_GooglePlayGamesConstants.achievement_level_18,
        WK_GooglePlayGamesConstants.achievement_level_19, WK_GooglePlayGamesConstants.achievement_level_20
    };

    /// <summary>
    /// Index = network player count - 1.
    /// </summary>
    static readonly string[] partyAchievements =
    {
        WK_GooglePlayGamesConstants.achievement_multiplayer_party_i, WK_GooglePlayGamesConstants.achievement_multiplayer_party_ii,
        WK_GooglePlayGamesConstants.achievement_multiplayer_party_iii, WK_GooglePlayGamesConstants.achievement_multiplayer_party_iv,
        WK_GooglePlayGamesConstants.achievement_multiplayer_party_v
    };

    /// <summary>
    /// By award text (BaseAward.CreateNormalAwards); the consolation and best-time awards have no
    /// achievement.
    /// </summary>
    static readonly Dictionary<string, string> awardAchievements = new Dictionary<string, string>
    {
        { "bumperCar", WK_GooglePlayGamesConstants.achievement_bumper_car_gold },
        { "anarchy", WK_GooglePlayGamesConstants.achievement_chaos_gold },
        { "haste", WK_GooglePlayGamesConstants.achievement_haste_gold },
        { "pennywise", WK_GooglePlayGamesConstants.achievement_pennywise },
        { "batteryTiger", WK_GooglePlayGamesConstants.achievement_battery_tiger_gold }
    };

    /// <summary>
    /// Reports the list, then shows the leaderboards. The service screen has no per-board entry,
    /// so leaderBoardId is only logged.
    /// </summary>
    public static void ShowLeaderBoard(List<LeaderBoardVO> list, Action callback, string leaderBoardId = null)
    {
        SignIn(signedIn => WK_AsyncWaiter.CreateReportScore(Social.ReportScore, list, Once(allReported =>
        {
            Debug.Log("Leaderboard " + leaderBoardId + ", all scores reported: " + allReported);
            if (signedIn)
            {
                Social.ShowLeaderboardUI();
            }
            Done(callback);
        })));
    }

    public static void ShowAchievementUI(Action callback)
    {
        SignIn(signedIn =>
        {
            if (signedIn)
            {
                Social.ShowAchievementsUI();
            }
            Done(callback);
        });
    }

    /// <summary>
    /// Levels 1 to 20 have an achievement; others only run the callback.
    /// </summary>
    public static void LevelAchievement(int level, Action callback)
    {
        if (level < 1 || level > levelAchievements.Length)
        {
            Done(callback);
            return;
        }
        Report(levelAchievements[level - 1], callback);
    }

    /// <summary>
    /// The party award is graded by the number of network players (1 to 5).
    /// </summary>
    public static void AwardAchievement(string awardText, int playerCount)
    {
        string id;
        if (awardText == "multiplayerParty")
        {
            Report(partyAchievements[Mathf.Clamp(playerCount, 1, partyAchievements.Length) - 1], null);
        }
        else if (awardAchievements.TryGetValue(awardText, out id))
        {
            Report(id, null);
        }
    }

    static void Report(string achievementID, Action callback)
    {
        LeaderBoardVO vo = new LeaderBoardVO { leaderBoardID = achievementID, value = Completed };
        WK_AsyncWaiter.CreateReportProgress(Social.ReportProgress, vo, Once(success => Done(callback)));
    }

    static void SignIn(Action<bool> then)
    {
        if (Social.localUser.authenticated)
        {
            then(true);
        }
        else
        {
            Social.localUser.Authenticate(then);
        }
    }

    /// <summary>
    /// WK_AsyncWaiter may answer more than once (a skipped last entry, or answers that arrive at
    /// once); only the first answer counts.
    /// </summary>
    static Action<bool> Once(Action<bool> action)
    {
        bool called = false;
        return result =>
        {
            if (!called)
            {
                called = true;
                action(result);
            }
        };
    }

    static void Done(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
