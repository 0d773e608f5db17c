// Stand-in for the Google Play Games plugin's PlayGamesPlatform: a social platform for a local
// player who signs in without credentials. Achievements, leaderboard scores and event counts are
// kept per id, in memory and, when EngineHost.DataFolder is set, in <DataFolder>/playgames.txt
// (read back at sign-in, as the service would). Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser, IEventsClient
    {
        private static PlayGamesPlatform _instance;

        private readonly Dictionary<string, PlayGamesAchievement> _achievements = new Dictionary<string, PlayGamesAchievement>();
        private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();
        private readonly Dictionary<string, ulong> _events = new Dictionary<string, ulong>();
        private bool _authenticated;

        static PlayGamesPlatform()
        {
            EngineHost.Resetting += () => _instance = null;
        }

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            SavedGamesEnabled = configuration != null && configuration.SavedGamesEnabled;
            SavedGame = new LocalSavedGameClient(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform(null));

        // Each call starts a fresh, signed-out platform with this configuration.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal bool SavedGamesEnabled { get; }

        public ISavedGameClient SavedGame { get; }

        public IEventsClient Events => this;

        public ILocalUser localUser => this;

        public bool authenticated => _authenticated;

        /// <summary>
        /// Fixed id and name here; the plugin reports the signed-in player's own.
        /// </summary>
        public string id => "local_player";

        public string userName => "Local Player";

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        /// <summary>
        /// Always passes true with empty error text, even on later calls. The plugin's sign-in can
        /// fail, for example when the player cancels, and then passes false.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            if (!_authenticated)
            {
                _authenticated = true;
                Load();
                Log("signed in as " + userName);
            }
            callback?.Invoke(true, "");
        }

        /// <summary>
        /// Only logs; the plugin places its sign-in and achievement popups at this edge of the
        /// screen.
        /// </summary>
        public void SetGravityForPopups(Gravity gravity)
        {
            Log("popups shown at " + gravity);
        }

        /// <summary>
        /// Any non-empty id is accepted and creates an achievement. The service knows only the
        /// achievements set up for the game and fails for other ids.
        /// </summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (!_authenticated || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            Achievement(achievementID).steps += steps;
            Log($"achievement {achievementID} incremented by {steps}");
            Save();
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!_authenticated || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            var achievement = Achievement(achievementID);
            achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
            Log($"achievement {achievementID} progress {progress}");
            Save();
            callback?.Invoke(true);
        }

        // A leaderboard keeps the player's best score.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_authenticated || string.IsNullOrEmpty(board))
            {
                callback?.Invoke(false);
                return;
            }
            if (!_scores.TryGetValue(board, out var best) || score > best)
            {
                _scores[board] = score;
            }
            Log($"score {score} reported to {board}");
            Save();
            callback?.Invoke(true);
        }

        /// <summary>
        /// Returns only the achievements already reported here; the plugin lists every achievement
        /// of the game, locked ones included.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(_authenticated ? _achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
        }

        public void LoadScores(string leaderboardId, Action<IScore[]> callback)
        {
            var scores = new List<IScore>();
            if (_authenticated && _scores.TryGetValue(leaderboardId, out var value))
            {
                scores.Add(new PlayGamesScore { leaderboardID = leaderboardId, value = value, userID = id });
            }
            callback?.Invoke(scores.ToArray());
        }

        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            if (!_authenticated || string.IsNullOrEmpty(eventId))
            {
                Log("event not sent, not signed in: " + eventId);
                return;
            }
            _events.TryGetValue(eventId, out var count);
            _events[eventId] = count + stepsToIncrement;
            Log($"event {eventId} = {_events[eventId]}");
            Save();
        }

        /// <summary>
        /// Writes the achievements to the log in place of the plugin's native achievements screen;
        /// ShowLeaderboardUI does the same for scores.
        /// </summary>
        public void ShowAchievementsUI()
        {
            if (!_authenticated)
            {
                Debug.Log("[Play Games] Achievements: not signed in");
                return;
            }
            Debug.Log($"[Play Games] Achievements ({_achievements.Count}):");
            foreach (var a in _achievements.Values)
            {
                Debug.Log($"[Play Games]   {a.id}: {a.percentCompleted}%, {a.steps} steps");
            }
        }

        public void ShowLeaderboardUI()
        {
            if (!_authenticated)
            {
                Debug.Log("[Play Games] Leaderboards: not signed in");
                return;
            }
            Debug.Log($"[Play Games] Leaderboards ({_scores.Count}):");
            foreach (var s in _scores)
            {
                Debug.Log($"[Play Games]   {s.Key}: {s.Value} ({userName})");
            }
        }

        internal void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] " + message);
            }
        }

        private PlayGamesAchievement Achievement(string achievementID)
        {
            if (!_achievements.TryGetValue(achievementID, out var achievement))
            {
                achievement = new PlayGamesAchievement { id = achievementID };
                _achievements[achievementID] = achievement;
            }
            return achievement;
        }

        private static string FilePath()
        {
            return EngineHost.DataFolder == null ? null : Path.Combine(EngineHost.DataFolder, "playgames.txt");
        }

        // One line per kept value: kind, id and numbers, separated by tabs.
        private void Load()
        {
            var path = FilePath();
            if (path == null || !File.Exists(path))
            {
                return;
            }
            var c = CultureInfo.InvariantCulture;
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "achievement" && f.Length == 4)
                {
                    var a = Achievement(f[1]);
                    a.percentCompleted = double.Parse(f[2], c);
                    a.steps = int.Parse(f[3], c);
                }
                else if (f[0] == "score" && f.Length == 3)
                {
                    _scores[f[1]] = long.Parse(f[2], c);
                }
                else if (f[0] == "event" && f.Length == 3)
                {
                    _events[f[1]] = ulong.Parse(f[2], c);
                }
            }
        }

        private void Save()
        {
            var path = FilePath();
            if (path == null)
            {
                return;
            }
            var c = CultureInfo.InvariantCulture;
            var lines = _achievements.Values.Select(a => string.Format(c, "achievement\t{0}\t{1}\t{2}", a.id, a.percentCompleted, a.steps))
                .Concat(_scores.Select(s => string.Format(c, "score\t{0}\t{1}", s.Key, s.Value)))
                .Concat(_events.Select(e => string.Format(c, "event\t{0}\t{1}", e.Key, e.Value)));
            Directory.CreateDirectory(EngineHost.DataFolder);
            File.WriteAllLines(path, lines);
        }

        private class PlayGamesAchievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
            public int steps;
        }

        private class PlayGamesScore : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }

            public override string ToString()
            {
                return $"Score {value} on {leaderboardID} by {userID}";
            }
        }
    }
}
