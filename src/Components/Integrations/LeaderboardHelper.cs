/*
 * Fetches scores from three Play Games leaderboards when it starts and stores the local player's
 * score from each in its own PlayerPrefs key. Awake registers the first instance as Current and
 * keeps the object across scenes. Start then requests each board in LiderboardIds, and each
 * callback filters the returned scores by the signed-in user's id.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;

namespace Components.Integrations
{
    public class LeaderboardHelper : MonoBehaviour
    {
        public static string LumberContestKey = "leaderboard_CgkIjNSb3YAdEAIQAw_key";
        public static string BearHuntKey = "leaderboard_CgkIjNSb3YAdEAIQBA_key";
        public static string ArcadeKey = "leaderboard_CgkIjNSb3YAdEAIQEQ_key";

        private string[] _leaderboardIds;

        public static LeaderboardHelper Current
        {
            get;
            private set;

        }
        public string[] LiderboardIds
        {
            get
            {
                // The id list is built on first read and reused. Its strings must match those
                // compared in LoadLeaderboardScores for a score to be stored.
                if (_leaderboardIds==null)
                {
                    _leaderboardIds = new[]
                    {
                    "CgkIjNSb3YAdEAIQAw",
                    "CgkIjNSb3YAdEAIQBA",
                    "CgkIjNSb3YAdEAIQEQ"
                };
                }

                return _leaderboardIds;
            }
        }
        private void Awake()
        {
            // Only the first instance becomes Current. A later one still stays alive across scenes
            // but does not replace it.
            if (Current==null)
            {
                Current = this;
            }

            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            LoadLeaderboardScores();
        }

        private void LoadLeaderboardScores()
        {
            foreach (var lbId in LiderboardIds)
            {
                PlayGamesPlatform.Instance.LoadScores(lbId,
                    scores =>
                    {
                        Debug.Log($"Load scores count {scores.Length}");

                        // Filtering by Social.localUser.id leaves an empty list when the user is
                        // not among the returned scores, and then nothing is stored.
                        var userScore = scores.ToList()
                            .FindAll(item => item.userID.Equals(Social.localUser.id));
                        userScore.ForEach(e =>
                        {
                            Debug.Log("Load User Score: " + e.value + " -- ");
                            if (!string.IsNullOrEmpty(e.leaderboardID))
                            {
                                Debug.Log("Leaderboard is " + e.leaderboardID);
                            }
                            else
                            {
                                Debug.Log(e.ToString());
                                Debug.Log("LeaderboardId not found");
                            }
                            // The key is picked from the requested id lbId, not from
                            // e.leaderboardID, so a score with an empty leaderboard id is still
                            // stored. The long value is cast to int because PlayerPrefs stores
                            // ints.
                            if (lbId.Equals("CgkIjNSb3YAdEAIQAw"))
                            {
                                PlayerPrefs.SetInt(LumberContestKey, (int) e.value);

                                Debug.Log("Saved leaderboard result for " + e.leaderboardID);
                            }

                            if (lbId.Equals("CgkIjNSb3YAdEAIQBA"))
                            {
                                PlayerPrefs.SetInt(BearHuntKey, (int) e.value);

                                Debug.Log("Saved leaderboard result for " + e.leaderboardID);
                            }

                            if (lbId.Equals("CgkIjNSb3YAdEAIQEQ"))
                            {
                                PlayerPrefs.SetInt(ArcadeKey, (int) e.value);

                                Debug.Log("Saved leaderboard result for " + e.leaderboardID);
                            }

                        });
                    });
            }
        }
    }
}
