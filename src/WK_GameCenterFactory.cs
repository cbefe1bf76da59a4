using System.Collections.Generic;
using Ralrenix;

/// <summary>
/// Each of the eight tracks (track id = index in Courses.allCourses) has a best-time and a
/// top-score board, not split by speed, so the best over all speeds is reported. Courses name six
/// boards; of the rest, the Claire cup's first track is taken as alpine foothills, "Night
/// Foothills" as nighthills and the Baboo cup's first track as Baboo city.
/// </summary>
public static class WK_GameCenterFactory
{
    static readonly string[] bestTimeBoards =
    {
        WK_GooglePlayGamesConstants.leaderboard_best_time_alpine_foothills, WK_GooglePlayGamesConstants.leaderboard_best_time_alpine_racing,
        WK_GooglePlayGamesConstants.leaderboard_best_time_downhill, WK_GooglePlayGamesConstants.leaderboard_best_time_nighthills,
        WK_GooglePlayGamesConstants.leaderboard_best_time_baboo_city, WK_GooglePlayGamesConstants.leaderboard_best_time_coast_city,
        WK_GooglePlayGamesConstants.leaderboard_best_time_neon_highway, WK_GooglePlayGamesConstants.leaderboard_best_time_nightlife
    };

    static readonly string[] topScoreBoards =
    {
        WK_GooglePlayGamesConstants.leaderboard_top_score_alpine_foothills, WK_GooglePlayGamesConstants.leaderboard_top_score_alpine_racing,
        WK_GooglePlayGamesConstants.leaderboard_top_score_downhill, WK_GooglePlayGamesConstants.leaderboard_top_score_nighthills,
        WK_GooglePlayGamesConstants.leaderboard_top_score_baboo_city, WK_GooglePlayGamesConstants.leaderboard_top_score_coast_city,
        WK_GooglePlayGamesConstants.leaderboard_top_score_neon_highway, WK_GooglePlayGamesConstants.leaderboard_top_score_nightlife
    };

    const int TracksPerCup = 4;

    /// <summary>
    /// Times in milliseconds, scores and experience points as they are; -1 where the profile holds
    /// none.
    /// </summary>
    public static List<WK_GameCenter.LeaderBoardVO> CreateVOList()
    {
        List<WK_GameCenter.LeaderBoardVO> list = new List<WK_GameCenter.LeaderBoardVO>();
        for (int track = 0; track < bestTimeBoards.Length; track++)
        {
            long bestTime = -1;
            long topScore = -1;
            for (RaceSpeed speed = RaceSpeed.ccm50; speed <= RaceSpeed.ccm200; speed++)
            {
                float time = Profile.GetFastestTimeForTrack(speed, track / TracksPerCup, track);
                if (time > 0 && (bestTime == -1 || (long)(time * 1000) < bestTime))
                {
                    bestTime = (long)(time * 1000);
                }
                int score = Profile.GetHighestScoreForTrack(speed, track / TracksPerCup, track);
                if (score > 0 && score > topScore)
                {
                    topScore = score;
                }
            }
            list.Add(new WK_GameCenter.LeaderBoardVO { leaderBoardID = bestTimeBoards[track], value = bestTime });
            list.Add(new WK_GameCenter.LeaderBoardVO { leaderBoardID = topScoreBoards[track], value = topScore });
        }
        int points = Profile.GetCurrentPoints();
        list.Add(new WK_GameCenter.LeaderBoardVO { leaderBoardID = WK_GooglePlayGamesConstants.leaderboard_skill_level_highscore, value = points > 0 ? points : -1 });
        return list;
    }

    /// <summary>
    /// Time trials go to the track's best-time board, other races to its top-score board; a track
    /// without boards to the skill level board.
    /// </summary>
    public static string FindCorrectLeaderBoardID(RaceSetupVO setup)
    {
        int track = setup.raceTrackID;
        if (track < 0 || track >= bestTimeBoards.Length)
        {
            return WK_GooglePlayGamesConstants.leaderboard_skill_level_highscore;
        }
        return setup.gameMode == RaceSetupVO.GameMode.TimeTrial ? bestTimeBoards[track] : topScoreBoards[track];
    }
}
