/*
 * Drives the in-level menu overlay. A MarkLight view switcher moves between the in-game, pause,
 * results, settings, loading, ad and offer screens, and Time.timeScale is frozen during pause and
 * during the opening delay. Subscriptions made in OnEnable start two flows: the end-of-level flow
 * (ad or offer, then results, plus achievement and leaderboard reporting) and the mid-level ad
 * flow, whose continuation waits in CallbackReload until the ad ends or the offer is answered.
 * Restart, map and next-level all show the loading screen and pass a build index to the shared
 * async loader, which Update drives every frame.
 */
using System;
using System.Collections;
using MarkLight;
using UnityEngine;
using MarkLight.Views.UI;
using Assets.Scripts.Components;
using Assets.Scripts.Utils;
using static Assets.Scripts.Utils.SceneLoadUtility;
using Components.Helpers;
using Components.Integrations;
using Data;
using MarkLight.Animation;
using NEvents;
using Utils;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace Components.UI.Views
{
    public class GameMenuMainView : View
    {
        /// <summary>
        /// Shared by every scene change here. Update calls UpdateProgress on it each frame, and
        /// Initialize makes it accept a load as soon as its scene is loaded.
        /// </summary>
        AsyncSceneLoader _loader = new AsyncSceneLoader(LoadSceneMode.Single);
        //Mobile advertisement id`s 
        const string VideoReplacementId = "video";
        const string RewardedVideoReplacementId = "rewardedVideo";

        /// <summary>
        /// Indices of the child views in MainViewSwitcher, passed to SwitchTo(int), so they must
        /// match the order of those children. Other views are reached by id, such as "Throttle" and
        /// "AddOffer".
        /// </summary>
        private const int InGame = 0;
        private const int Pause = 1;
        private const int Results = 2;
        private const int Settings = 3;
        private const int Loading = 4;
        private const int Ads = 5;

        #region Properties
 
        public ViewSwitcher MainViewSwitcher;
        public InteractableRegion LeftSideRegion;
        public InteractableRegion RightSideRegion;
        /// <summary>
        /// Handles kept from OnEnable so that OnDisable can remove exactly these subscriptions.
        /// </summary>
        private Subscription _endLevelEventId;
        private Subscription _reloadScreenEventId;
        /// <summary>
        /// Mirrors the coin wallet balance for binding. It is copied in Initialize and kept current
        /// by the wallet's BallanceChanged event.
        /// </summary>
        public _int Ballance;
        public _bool IsPause;
        /// <summary>
        /// HandlePause tests IsGameOnPause to decide which way to toggle. IsPause carries the same
        /// value to bindings, and RestartLevel and GoToMap check it.
        /// </summary>
        public bool IsGameOnPause { get; set; }
        /// <summary>
        /// True only between OpenSettings and the next ToPauseState, so going back from settings
        /// returns to the pause screen instead of toggling pause.
        /// </summary>
        private bool _isSettingsOpened = false;
        /// <summary>
        /// Set when the EndLevel event arrives. After that, resuming, finishing an ad and answering
        /// the offer lead to results, and a restart no longer adds to the ad rate.
        /// </summary>
        private bool _isLevelFished;
        public Region Options;
        public Group CurrencyGroup;
        public ButtonEventCollector Left { get; set; }
        public ButtonEventCollector Right { get; set; }
        #endregion

        public override void Initialize()
        {
            // The collectors are added before base.Initialize. Both treat a press held for 0.2
            // seconds as a long click.
            Left = LeftSideRegion.gameObject.AddComponent<ButtonEventCollector>();
            Right = RightSideRegion.gameObject.AddComponent<ButtonEventCollector>();
            Left.LongClickTime = Right.LongClickTime = 0.2f;
            base.Initialize();

            // The handler only sees changes made after it subscribes, so the current balance is
            // copied first.
            Ballance.Value = Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).Balance;
            Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).BallanceChanged += (ballance =>
            {
                Ballance.Value = ballance;
            });

            // Accepting at once lets the loaded scene activate without waiting for any further
            // step.
            _loader.LevelLoaded += () =>
            {
                _loader.AcceptLoad();
            };
        }

        IEnumerator UnloadResourcesAndLoadLevel()
        {
            yield return Resources.UnloadUnusedAssets();
            Debug.Log("Resources Unload");
            _loader.AcceptLoad();
        }

        #region UI callbacks

        public void ToDefaultState()
        {
            MainViewSwitcher.SwitchTo(InGame);
        }

        public void ToResume()
        {
            HandlePause();
        }

        /// <summary>
        /// Coming back from settings only swaps the view; the pause state and time scale stay as
        /// they were.
        /// </summary>
        public void ToPauseState()
        {
            if (_isSettingsOpened)
            {
                MainViewSwitcher.SwitchTo(Pause);
                _isSettingsOpened = false;
            }
            else
                HandlePause();
        }

        /// <summary>
        /// Clears every PlayerPrefs key. This includes the saved "levels" progress, the "AdsFree"
        /// flag and the per-level counts read at level end.
        /// </summary>
        public void WipeData()
        {
            PlayerPrefs.DeleteAll();
        }

        public void RestartLevel()
        {
            // Unpausing first puts Time.timeScale back to 1 before the load starts.
            if (IsPause)
            {
                HandlePause();
            }
            // A level finished with ads enabled was already counted by the EndLevel handler, so
            // only an abandoned run adds to the ad rate here.
            if (!_isLevelFished)
            {
                AdvertisementHelper.IncrementRate();
            }
            ShowLoadingScreen();
            StartCoroutine(_loader.LoadAsync(SceneManager.GetActiveScene().buildIndex));
        }

        public void GoToMap()
        {
            if (IsPause)
            {
                HandlePause();
            }
            ShowLoadingScreen();
            // Build index 1 is the scene loaded as the map.
            StartCoroutine(_loader.LoadAsync(SceneIndex.MAIN_GAME_UI));
        }

        public void LoadNextLevel()
        {
            ShowLoadingScreen();
            var count = SceneManager.sceneCountInBuildSettings;
            var current = SceneManager.GetActiveScene().buildIndex;
            // Saves the unlock of the following level before the scene changes.
            ResolveStateOfLevels();
            // When the active scene is the last one in build settings, the same level reloads. For
            // example, with 10 scenes and current index 9, 9 + 1 > 9, so index 9 loads again.
            if (current + 1 > count-1)
            {
                StartCoroutine(_loader.LoadAsync(current));
            }
            else
            {
                StartCoroutine(_loader.LoadAsync(current+1));
            }
        }

        public void OpenSettings()
        {
            MainViewSwitcher.SwitchTo(Settings);
            _isSettingsOpened = true;
        }

        #endregion

        #region events

        private void OnEnable()
        {
            // Every level end sets _isLevelFished and routes to results, either directly or
            // through ChooseAdType, and then reports this level's counts.
            _endLevelEventId = EventHub.Current.Subscribe(EventTypes.EndLevel, () =>
            {
                if(AdvertisementHelper.Enabled())
                {
                    ChooseAdType();
                    AdvertisementHelper.IncrementRate();
                    _isLevelFished = true;
                }
                else
                {
                    MainViewSwitcher.SwitchTo(Results);
                    _isLevelFished = true;
                }

                // Counts are read from PlayerPrefs and default to 0 when a key is missing. The
                // tree and bear counts go both to achievement groups and to leaderboards; skunks
                // go only to achievements.
                AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("TreesForLevel", 0),
                    "ACHIEVEMENT_TREES_1", "ACHIEVEMENT_TREES_2", "ACHIEVEMENT_TREES_3", "ACHIEVEMENT_TREES_4", "ACHIEVEMENT_TREES_5");
                Utils.GPlayUtility.PostScore("CgkIjNSb3YAdEAIQAw", PlayerPrefs.GetInt("TreesForLevel", 0));
                AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("BearsForLevel", 0),
                    "ACHIEVEMENT_BEARS_1", "ACHIEVEMENT_BEARS_2", "ACHIEVEMENT_BEARS_3", "ACHIEVEMENT_BEARS_4");
                Utils.GPlayUtility.PostScore("CgkIjNSb3YAdEAIQBA", PlayerPrefs.GetInt("BearsForLevel", 0));
                AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("SkunksForLevel", 0),
                    "ACHIEVEMENT_SKUNKS_1", "ACHIEVEMENT_SKUNKS_2", "ACHIEVEMENT_SKUNKS_3", "ACHIEVEMENT_SKUNKS_4");
            });
            _reloadScreenEventId = EventHub.Current.Subscribe(EventTypes.NeedLoadingScreen, ShowLoadingScreen);
            _showAdOnReload = EventHub.Current.Subscribe<Action>(EventTypes.ShowAdvertisement, ShowAdReload);
            // Switched on while this menu is enabled and off again in OnDisable. The menu spends
            // stretches with Time.timeScale at 0.
            ViewFieldAnimator.UseUnscaleDeltaTime = true;
        }
        
        /// <summary>
        /// Continuation of a mid-level ad request. It runs after the ad ends with any result, or
        /// when the offer is denied or accepted. It starts as a no-op so that calling it never
        /// throws.
        /// </summary>
        private Action CallbackReload = () => {};

        private Subscription _showAdOnReload;
        private bool isAdReady;

        /// <summary>
        /// Handles a ShowAdvertisement request that carries what to do afterwards. An Ad result
        /// opens the ad screen and an Offer result opens "AddOffer"; both hide currency and options
        /// and keep the action. A None result switches nothing and runs the action at once. The ad
        /// rate is incremented in every case.
        /// </summary>
        private void ShowAdReload(Action callback)
        {
            var showType = AdvertisementHelper.ResolveTypeOfAd();
            if (showType.Equals(AdvertisementHelper.ShowType.None))
            {
                callback.Invoke();
            }
            else if (showType.Equals(AdvertisementHelper.ShowType.Ad))
            {
                MainViewSwitcher.SwitchTo(Ads);
                CallbackReload = callback;
                CurrencyGroup.IsActive.Value = false;
                Options.IsActive.Value = false;
            }
            else if (showType.Equals(AdvertisementHelper.ShowType.Offer))
            {
                MainViewSwitcher.SwitchTo("AddOffer");
                CallbackReload = callback;
                CurrencyGroup.IsActive.Value = false;
                Options.IsActive.Value = false;
                // activate dialog window for action
            }
            AdvertisementHelper.IncrementRate();
        }

        /// <summary>
        /// Picks the end-of-level screen. None goes straight to results and Ad goes to the ad
        /// screen. Offer shows "AddOffer" only when PlayerPrefs "AdsFree" is -1, and otherwise the
        /// ad screen; a missing key reads as 0 and so leads to the ad screen.
        /// </summary>
        private void ChooseAdType()
        {
            var showType = AdvertisementHelper.ResolveTypeOfAd();
            if (showType.Equals(AdvertisementHelper.ShowType.None))
            {
                MainViewSwitcher.SwitchTo(Results);
            }
            else if (showType.Equals(AdvertisementHelper.ShowType.Ad))
            {
                MainViewSwitcher.SwitchTo(Ads);
            }
            else if (showType.Equals(AdvertisementHelper.ShowType.Offer))
            {
                if (PlayerPrefs.GetInt("AdsFree", 0) == -1)
                {
                    MainViewSwitcher.SwitchTo("AddOffer");
                }
                else
                {
                    MainViewSwitcher.SwitchTo(Ads);
                }
                // activate dialog window for action
            }
        }

        private void OnDisable()
        {
            // Skips unsubscribing when no hub is current at the moment of disabling.
            if (EventHub.Current != null)
            {
                EventHub.Current.Unsubscribe(_endLevelEventId);
                EventHub.Current.Unsubscribe(_reloadScreenEventId);
                EventHub.Current.Unsubscribe(_showAdOnReload);
            }
            ViewFieldAnimator.UseUnscaleDeltaTime = false;
        }
        #endregion

        void Update()
        {
            // Escape, which Unity also raises for the Android back button, toggles pause from any
            // screen.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HandlePause();
            }
            if (_loader != null)
            {
                _loader.UpdateProgress();
            }
        }

        private static string AdsRateKey = "AdsRateKey";
        private static int AdsRate = 4;
        private static int OfferRate = 5;

        void Start()
        {            
            // Opens on the "Throttle" view with time frozen; Throttle restores time and the
            // in-game view 1.5 seconds later.
            MainViewSwitcher.SwitchTo("Throttle", false);
            StartCoroutine(Throttle(1.5f));
            Time.timeScale = 0f;
            CurrencyGroup.IsActive.Value = false;
            Options.IsActive.Value = false;
            Debug.Log("Ads Rate is "+AdvertisementHelper.GetRate());
        }

        IEnumerator Throttle(float seconds)
        {
            // Real time is required here: Time.timeScale is 0, so a scaled wait would never end. A
            // pause opened meanwhile is left first.
            yield return new WaitForSecondsRealtime(seconds);
            while (IsGameOnPause)
            {
                yield return null;
            }
            Time.timeScale = 1f;
            CurrencyGroup.IsActive.Value = true;
            Options.IsActive.Value = true;
            MainViewSwitcher.SwitchTo(InGame);
        }

        #region Functions
        /// <summary>
        /// Toggles pause. Pausing shows the pause screen, publishes Pause and sets the time scale
        /// to 0. Resuming publishes Unpause, restores scale 1 and returns to results if the level
        /// has ended, otherwise to the game view.
        /// </summary>
        void HandlePause()
        {
            if (!IsGameOnPause)
            {
                Debug.Log("Handle Pause");

                MainViewSwitcher.SwitchTo(Pause);

                EventHub.Current.Publish(EventTypes.Pause);
                IsGameOnPause = true;
                IsPause.Value = true;
                Time.timeScale = 0;
            }
            else
            {
                MainViewSwitcher.SwitchTo(!_isLevelFished ? InGame : Results);

                EventHub.Current.Publish(EventTypes.Unpause);
                IsGameOnPause = false;
                IsPause.Value = false;
                Time.timeScale = 1;
            }
            Debug.Log("IsGameOnPause:" + IsGameOnPause); ;
        }

        private void ShowLoadingScreen()
        {
            MainViewSwitcher.SwitchTo(Loading);
            Options.IsActive.Value = false;
            CurrencyGroup.IsActive.Value = false;
        }
        
        /// <summary>
        /// Unlocks the level after the active scene in the saved "levels" XML. A level matches when
        /// its Order equals the active build index; the next level in its location is unlocked, or,
        /// if it is the last level there, the first level of the next location. Example: with
        /// locations of orders [2,3,4] and [5,6], active index 3 unlocks order 4, index 4 unlocks
        /// order 5, and index 6 unlocks nothing. An empty or missing string changes nothing.
        /// </summary>
        void ResolveStateOfLevels()
        {
            string levelsString = PlayerPrefs.GetString("levels", string.Empty);
            if (!string.IsNullOrEmpty(levelsString))
            {
                ArrayOfLocations root = XmlUtillity.ReadXmlFromString<ArrayOfLocations>(levelsString);
                var activeScene = SceneManager.GetActiveScene();
                for (int i = 0; i < root.Locations.Length; i++)
                {
                    for (int j = 0; j < root.Locations[i].Levels.Length; j++)
                    {
                        if (root.Locations[i].Levels[j].Order == activeScene.buildIndex && j != root.Locations[i].Levels.Length - 1)
                        {
                            root.Locations[i].Levels[j + 1].Locked = false;
                        }
                        if (j == root.Locations[i].Levels.Length-1 && i+1 < root.Locations.Length && root.Locations[i].Levels[j].Order == activeScene.buildIndex)
                        {
                            root.Locations[i + 1].Levels[0].Locked = false;
                        }
                    }
                }
                // The whole tree is written back, replacing the previous string.
                string xml = XmlUtillity.ToXmlString(root);
                PlayerPrefs.DeleteKey("levels");
                PlayerPrefs.SetString("levels", xml);
            }
        }

        private void ShowAd(string id)
        {
            // When the ad is not ready, nothing is shown and it counts as skipped.
            AdvertisementHelper.ShowAdvertisement(id, ResultCallback);
        }

        /// <summary>
        /// Unlike the overload above, this one hands the result to the given action instead of
        /// switching to results.
        /// </summary>
        private void ShowAd(string id, Action callback)
        {
            AdvertisementHelper.ShowAdvertisement(id, show => ResultCallback(show, callback));
        }

        /// <summary>
        /// Logs the result and always runs the callback, whether the ad finished, failed or was
        /// skipped.
        /// </summary>
        void ResultCallback(ShowResult showResult, Action callback)
        {
            switch (showResult)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown");
                    break;
                case ShowResult.Failed:
                    Debug.Log("Something goes wrong with ad");
                    break;
                case ShowResult.Skipped:
                    Debug.Log("User skip add");
                    break;
                default:
                    Debug.Log("Unresolved type of show result");
                    break;
            }
            callback();
        }

        /// <summary>
        /// Every result, including skipped or failed, ends on the results screen.
        /// </summary>
        void ResultCallback(ShowResult showResult)
        {
            switch (showResult)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown");
                    break;
                case ShowResult.Failed:
                    Debug.Log("Something goes wrong with ad");
                    break;
                case ShowResult.Skipped:
                    Debug.Log("User skip add");
                    break;
                default:
                    Debug.Log("Unresolved type of show result");
                    break;
            }
            ReturnToGameAfterAdsShown();
        }

        void ReturnToGameAfterAdsShown()
        {
            MainViewSwitcher.SwitchTo(Results);
        }

        /// <summary>
        /// Called when a slide-in finishes. Only the "AdsState" view starts an ad, 1 second later.
        /// After a finished level the ad leads to results; otherwise it runs CallbackReload, which
        /// is reset to a no-op if null.
        /// </summary>
        public void OnSlideInTransitionComplete()
        {
            Debug.Log("Slide In Complete");
            var isAds = MainViewSwitcher.ActiveView.Id.Equals("AdsState");
            if (isAds)
            {
                StartCoroutine(MakeDelay(() => 
                {
                    if (_isLevelFished)
                    {
                        ShowAd(VideoReplacementId);
                    }
                    else
                    {
                        if (CallbackReload == null)
                            CallbackReload = () => {};
                        ShowAd(VideoReplacementId, CallbackReload);
                    }
                }, 1f));
            }
        }

        public void OnSlideOutTransitionComplete()
        {
            
        }

        public void OnSlideInReverseTransitionComplete()
        {
            
        }

        public void OnSlideOutReverseTransitionComplete()
        {
            
        }

        /// <summary>
        /// Waits in scaled time, so the delay only elapses while Time.timeScale is above 0.
        /// </summary>
        IEnumerator MakeDelay(Action action, float delay = 1f)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        /// <summary>
        /// Declining goes to results after a finished level, and otherwise runs the stored
        /// continuation.
        /// </summary>
        public void DenyOffer()
        {
            Debug.Log("Deny offer");
            if (_isLevelFished)
            {
                MainViewSwitcher.SwitchTo(Results);
            }
            else
            {
                CallbackReload();
            }
        }

        /// <summary>
        /// Starts buying "no_ads" only when IAP is initialized and the product has no receipt yet.
        /// The screen then moves on straight away without waiting for the purchase outcome, routed
        /// the same way as DenyOffer.
        /// </summary>
        public void AcceptOffer()
        {
            Debug.Log("Accept");
            var IAP = IAPManager.GetInstance();

            if (IAP.Initialized)
            {
                var result = IAP.StoreController.products.WithID("no_ads");
                if (!result.hasReceipt)
                {
                    IAP.BuyProduct("no_ads");
                }
            }

            if(_isLevelFished)
            {
                MainViewSwitcher.SwitchTo(Results);
            }
            else
            {
                CallbackReload();
            }
        }

        #endregion
    }
}
