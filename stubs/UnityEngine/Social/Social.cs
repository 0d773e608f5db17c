// Stand-in for Unity's UnityEngine.Social: a facade over the active social platform (a default
// one whose local user cannot sign in until a plugin activates its own).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active = new DefaultSocialPlatform();

        static Social()
        {
            EngineHost.Resetting += () => _active = new DefaultSocialPlatform();
        }

        // Setting null, or EngineHost.Reset, brings back the default platform.
        public static ISocialPlatform Active
        {
            get { return _active; }
            set { _active = value ?? new DefaultSocialPlatform(); }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}
