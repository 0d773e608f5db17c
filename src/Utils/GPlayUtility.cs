/*
 * Reports achievement progress and leaderboard scores to Google Play Games through the plugin and
 * Unity's Social API. Each boolean result is turned into one of two caller callbacks by
 * ResolveCallbacks. PostScore adds a step to a running total per leaderboard, kept in PlayerPrefs,
 * and reports the sum. It then stores the sum back once the report completes. Posting happens only
 * when the local user is already authenticated, and nothing here signs the user in.
 */
using GooglePlayGames;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Components.Integrations;
namespace Utils
{
    public static class GPlayUtility
    {
        /// <summary>
        /// Known leaderboard ids; PostScore matches against them to pick which PlayerPrefs total to
        /// read and write.
        /// </summary>
        private const string LumberContestLeaderboardId = "CgkIjNSb3YAdEAIQAw";
        private const string BearHuntLeaderboardId = "CgkIjNSb3YAdEAIQBA";
        private const string ArcadeLeaderboardId = "YOUR_ARCADE_LEADERBOARD_ID";

        /// <summary>
        /// Adds step to an incremental achievement; the plugin's result decides which callback
        /// runs.
        /// </summary>
        public static void IncrementAchievement(string achievementId, Action onSuccess, Action onError, int step = 1)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementId, step, success =>
            {
                ResolveCallbacks(success, onSuccess, onError);
            });
        }


        public static void UnlockAchievement(string achievementId, double progress, Action onSuccess, Action onError)
        {
            Social.ReportProgress(achievementId, progress, success =>
            {
                ResolveCallbacks(success, onSuccess, onError);
            });
        }

        public static void PostScoreToLiderboard(long score, string leaderboardId, Action onSuccess, Action onError)
        {
            Social.ReportScore(score, leaderboardId, success =>
            {
                ResolveCallbacks(success, onSuccess, onError);
            });
        }

        /// <summary>
        /// Runs exactly one of the two actions; neither is null-checked, so both must be non-null
        /// whenever their branch can be reached.
        /// </summary>
        private static void ResolveCallbacks(bool isSuccess, Action onSuccess, Action onError)
        {
            if (isSuccess)
            {
                onSuccess();
            }
            else
            {
                onError();
            }
        }

        /// <summary>
        /// Runs onSuccess only for an authenticated user and does nothing otherwise.
        /// </summary>
        public static void IfUserAuthorized(Action onSuccess)
        {
            if (Social.localUser.authenticated)
            {
                onSuccess();
            }
        }

        public static void IfUserAuthorized(Action onSuccess, Action onError)
        {
            ResolveCallbacks(Social.localUser.authenticated, onSuccess, onError);
        }

        /// <summary>
        /// The total is read before the report and written after it, and the write happens whether
        /// or not the report succeeded. Example: with 4 stored and a step of 1, it reports 5 and
        /// stores 5. An id that matches none of the constants reports just step and stores nothing.
        /// leaderboardId must be non-null because Equals is called on it.
        /// </summary>
        public static void PostScore(string leaderboardId, long step = 1)
        {
            IfUserAuthorized(() =>
            {
                int saved = 0;
                if (leaderboardId.Equals(LumberContestLeaderboardId))
                {
                    saved = PlayerPrefs.GetInt(LeaderboardHelper.LumberContestKey, 0);
                }
                if (leaderboardId.Equals(BearHuntLeaderboardId))
                {
                    saved = PlayerPrefs.GetInt(LeaderboardHelper.BearHuntKey, 0);
                }
                if (leaderboardId.Equals(ArcadeLeaderboardId))
                {
                    saved = PlayerPrefs.GetInt(LeaderboardHelper.ArcadeKey, 0);
                }
                Social.ReportScore(step + saved, leaderboardId, success =>
                {
                    Debug.Log(success ? "Scores posted" : "Posting scores failed");
                    if (leaderboardId.Equals(LumberContestLeaderboardId))
                    {
                        PlayerPrefs.SetInt(LeaderboardHelper.LumberContestKey, (int)step + saved);
                    }
                    if (leaderboardId.Equals(BearHuntLeaderboardId))
                    {
                        PlayerPrefs.SetInt(LeaderboardHelper.BearHuntKey, (int)step + saved);
                    }
                    if (leaderboardId.Equals(ArcadeLeaderboardId))
                    {
                        PlayerPrefs.SetInt(LeaderboardHelper.ArcadeKey, (int)step + saved);
                    }
                });
            });

        }

    }
}
