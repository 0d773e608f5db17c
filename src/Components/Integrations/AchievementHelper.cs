/*
 * Persistent holder for platform achievement progress. The first instance becomes Current,
 * achievements are requested once the user is authorized, and IncrementGroup raises several
 * achievements by one step. All platform calls go through GPlayUtility, and failures are only
 * logged.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Utils;

namespace Components.Integrations {
    public class AchievementHelper : MonoBehaviour {
        public static AchievementHelper Current { get; private set; }
        private IAchievement[] _achievements;

        public bool Enabled { get; set; }

        private void Awake() {
            if (Current == null) {
                Current = this;
            }

            // Every instance survives scene loads, though only the first becomes Current.
            DontDestroyOnLoad(gameObject);
        }

        // use this for initialization
        private void Start() {
            LoadAchivements();
        }

        private void LoadAchivements() {
            GPlayUtility.IfUserAuthorized(() => Social.LoadAchievements(achievementArray => { _achievements = achievementArray; }),
                () => {
                    Debug.Log("Cannot load achievments");
                });
        }

        /// <summary>
        /// Step comes before the ids, so calls look like IncrementGroup(2, idA, idB). Null or empty
        /// ids do nothing.
        /// </summary>
        public void IncrementGroup(int step = 1, params string[] achievementIds) {
            if (achievementIds == null || achievementIds.Length == 0) {
                return;
            }
            GPlayUtility.IfUserAuthorized(() => {
                // Each id passing GetNotCompleted is incremented separately by step.
                achievementIds.ToList().FindAll(GetNotCompleted).ForEach(a => { IncrementAchievement(a, step); });

            }, OnFailUserAuthorized);
        }

        private bool GetNotCompleted(string id) {
            // Until the list is loaded, every id counts as not completed, so all of them are
            // incremented.
            if (_achievements == null) {
                Debug.Log("Achievements not loaded");
                return true;
            }
            // An id missing from the loaded list counts as not completed too.
            return !_achievements.Any(achievement => achievement.id.Equals(id) && achievement.completed);
        }

        private void IncrementAchievement(string achievementId, int step = 1) {
            GPlayUtility.IncrementAchievement(achievementId, OnSuccessfullAchievementIncrement, OnFailAchivementIncrement, step);
        }

        private void OnSuccessfullAchievementIncrement() {
            Debug.Log("Achievement increments successfully");
        }

        private void OnFailAchivementIncrement() {
            Debug.Log("Achievement increment failed");
        }

        private void OnFailUserAuthorized() {
            Debug.LogWarning("Cannot Increment Achievements, User not authorized");
        }
    }
}
