// Stand-in for the Unity engine: Social, the leaderboard/achievement service, here with no signed-in user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class NoUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        }

        public static ILocalUser localUser { get; } = new NoUser();

        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        /// <summary>
        /// Both do nothing here; in Unity they open the platform's leaderboard and achievement
        /// screens.
        /// </summary>
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }
    }
}
