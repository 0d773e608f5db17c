// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces: the members the game reads from a
// social platform, its local user, achievements and scores.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Declares only the members the game reads; Unity's ISocialPlatform, IUserProfile,
    /// IAchievement and IScore also declare others, such as LoadScores, userName, percentCompleted
    /// and date.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        string userID { get; }
    }

    // The platform Social uses until another one activates: nobody can sign in, and every report fails.
    internal class DefaultSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string id => "0";

        public void Authenticate(Action<bool, string> callback)
        {
            callback?.Invoke(false, "No social platform is active");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[Social] Achievements: not signed in");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[Social] Leaderboards: not signed in");
        }
    }
}
