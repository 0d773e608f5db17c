/*
 * Sets up Google Play Games with saved games, signs the user in, and moves the game's SaveInfo
 * data to and from one cloud save slot. After a successful sign-in, Start spawns the achievement
 * and leaderboard helpers and begins a load. Loading runs open, read, deserialize and apply, each
 * step started from the previous step's callback. Saving runs open, gather and serialize, then
 * commit. An application pause drives saving through a coroutine that calls SaveToCloud each frame
 * until _savedToCloud is set. Both paths take the local methods when the user is not
 * authenticated.
 */
using System;
using System.Collections;
using Data;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Components.Integrations
{
    public class GooglePlayOAuthHelper : MonoBehaviour
    {
        private const string GameSaveTitle = "lumberwell";

        [SerializeField]
        private GameObject _achievementsPrefab;

        [SerializeField]
        private GameObject _leaderboardsPrefab;

        private AchievementHelper _achievementHelper;
        private LeaderboardHelper _leaderboardHelper;
        
        /// <summary>
        /// Activate makes Play Games the active Social platform, which the casts of Social.Active
        /// in this class rely on. It runs in Awake so it comes before the sign-in in Start.
        /// </summary>
        private void Awake()
        {
            var config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }

        private void Start()
        {
            Social.localUser.Authenticate((success, message) =>
            {
                if (success)
                {
                    Debug.Log(string.Format("Authenticate is successfull, message:{0}", message));
                    ((PlayGamesPlatform) Social.Active).SetGravityForPopups(Gravity.TOP);

                    InitHelpers();
                    LoadSaveFromCloud();
                }
                else
                {
                    Debug.Log(string.Format("Authenticate failed, message:{0}", message));
                }
            });
            // The object stays alive across scene loads, so the pause handler and the cloud
            // callbacks keep working after the scene changes.
            DontDestroyOnLoad(gameObject);
        }

        private void InitHelpers()
        {
            // If a prefab lacks the helper component, it is added to the spawned copy, so a plain
            // object prefab also works.
            var achievementsObject = Instantiate(_achievementsPrefab, Vector3.zero, Quaternion.identity);
            if (achievementsObject != null)
            {
                _achievementHelper = achievementsObject.GetComponent<AchievementHelper>();
                if (_achievementHelper == null)
                {
                    _achievementHelper = achievementsObject.AddComponent<AchievementHelper>();
                }
            }

            var leaderboardsObject = Instantiate(_leaderboardsPrefab, Vector3.zero, Quaternion.identity);
            if (leaderboardsObject != null)
            {
                _leaderboardHelper = leaderboardsObject.GetComponent<LeaderboardHelper>();
                if (_leaderboardHelper==null)
                {
                    _leaderboardHelper = leaderboardsObject.AddComponent<LeaderboardHelper>();
                }
            }
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                StartCoroutine(SaveToCloudUntilDone());
            }
        }

        /// <summary>
        /// Set by OnPostGameSaved or by the local save path, and cleared when a pause save starts.
        /// </summary>
        private bool _savedToCloud;

        /// <summary>
        /// While the flag is still false, SaveToCloud is called again on the next frame. A failed
        /// open or a commit still in flight leaves the flag false. The loop ends only after a
        /// commit callback, whether it succeeded or failed, or after the local path sets the flag.
        /// </summary>
        private IEnumerator SaveToCloudUntilDone()
        {
            _savedToCloud = false;
            while (!_savedToCloud)
            {
                yield return null;
                SaveToCloud();
            }
        }

        private void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Opens the slot named by GameSaveTitle, reading cached data when available. If the cloud
        /// and device copies conflict, the one with the longer played time is kept, which is why
        /// SaveGameOpened records TotalPlaytime.
        /// </summary>
        public void LoadSaveFromCloud()
        {
            if (!Social.localUser.authenticated)
            {
                Debug.Log("Unable to load from the cloud, load locally");
                LoadLocalSave();
                return;
            }

            ((PlayGamesPlatform) Social.Active).SavedGame
                .OpenWithAutomaticConflictResolution(GameSaveTitle,
                    DataSource.ReadCacheOrNetwork,
                    SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                    LoadGameOpened);
        }


        public void SaveToCloud()
        {
            if (!Social.localUser.authenticated)
            {
                Debug.Log("Unable to save into the cloud, saving locally");
                CreateLocalSave();
                _savedToCloud = true;
                return;
            }

            ((PlayGamesPlatform) Social.Active).SavedGame
                .OpenWithAutomaticConflictResolution(GameSaveTitle,
                    DataSource.ReadCacheOrNetwork,
                    SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                    SaveGameOpened);
            Debug.Log("saving to cloud");
        }


        private void SaveGameOpened(SavedGameRequestStatus status, ISavedGameMetadata metadata)
        {
            Debug.Log(status);

            // Only a successful open yields metadata that CommitUpdate can write to. On failure,
            // _savedToCloud stays false.
            if (status.Equals(SavedGameRequestStatus.Success))
            {
                var save = GetSaveInfo();
                var playtime = TimeSpan.FromSeconds(TotalPlaytime);

                var update = new SavedGameMetadataUpdate.Builder()
                    .WithUpdatedDescription("Saved at " + DateTime.Now)
                    .WithUpdatedPlayedTime(playtime)
                    .Build();

                ((PlayGamesPlatform) Social.Active).SavedGame
                    .CommitUpdate(metadata, update, save, OnPostGameSaved);
            }
            else
            {
                Debug.LogWarning(string.Format("cloud save failed because : {0}", status));
            }
        }

        private void OnPostGameSaved(SavedGameRequestStatus status, ISavedGameMetadata metadata)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                Debug.Log("Games saved successfully");
            }
            else
            {
                Debug.Log("Save was failed, status:" + status);
            }

            // Set whether the commit succeeded or not, so a failed commit also ends the pause-save
            // loop.
            _savedToCloud = true;
        }

        /// <summary>
        /// Read as seconds when saving and written as the slot's played time, which the conflict
        /// rule compares. Nothing in this class sets it.
        /// </summary>
        public double TotalPlaytime { get; set; }

        private void LoadGameOpened(SavedGameRequestStatus status, ISavedGameMetadata metadata)
        {
            if (status.Equals(SavedGameRequestStatus.Success))
            {
                ((PlayGamesPlatform) Social.Active).SavedGame
                    .ReadBinaryData(metadata, OnSaveFileLoaded);
            }
            else
            {
                Debug.LogWarning(string.Format("cloud load failed because : {0}", status));
            }
        }

        private void OnSaveFileLoaded(SavedGameRequestStatus status, byte[] data)
        {
            if (status.Equals(SavedGameRequestStatus.Success))
            {
                ResolveSave(data);
            }
            else
            {
                Debug.Log("Something goes wrong :" + status);
            }
        }

        private void ResolveSave(byte[] data)
        {
            // The null check works on this copy, and ApplySave then deserializes the same bytes
            // again before applying them.
            var save = SaveInfo.Deserialize(data);

            if (save == null)
            {
                Debug.Log("Cannot resolve save data!");
                return;
            }

            ApplySave(data);
        }


        private void CreateLocalSave()
        {
        }

        private void LoadLocalSave()
        {
        }

        /// <summary>
        /// Gathers current game state into a SaveInfo and returns its serialized bytes, which are
        /// the payload committed to the cloud slot.
        /// </summary>
        public byte[] GetSaveInfo()
        {
            SaveInfo info = SaveInfo.GatherInfo();

            Debug.Log(info.ToString());

            return SaveInfo.Serialize(info);
        }

        public void ApplySave(byte[] data)
        {
            var info = SaveInfo.Deserialize(data);

            info.ApplyData();
        }
    }
}
