/*
 * Drives the main menu through one view switcher: indices 0 to 2 are the loading page, the
 * character shop and the coin shop, and 3 to 5 are the three location pages. Initialize groups
 * levels into sets from saved or bundled XML, restores the page index, binds the coin balance and
 * starts IAP, whose ready callback fills the offer labels. Start freezes time and disables
 * navigation for 1.5 real seconds before showing the current location. Swipes, arrows and shop
 * buttons move CurrentLocationIndex and toggle the bound flags. A level click passes through the
 * character shop before the scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using static Assets.Scripts.Utils.SceneLoadUtility;
using Components;
using Components.Integrations;
using Components.UI.Views;
using Data;
using MarkLight;
using MarkLight.Animation;
using MarkLight.Views.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Object = System.Object;
using Region = MarkLight.Views.UI.Region;

namespace Assets.Scripts.Components.UI.Views
{
    public class ManagementMainView : View
    {
        /// <summary>
        /// The non-location pages take indices 0 to 2, and location pages follow from
        /// FirstLocationViewIndex, so the three locations sit at 3, 4 and 5.
        /// </summary>
        public const int LoadingViewIndex = 0;

        public const int ShopViewIndex = 1;

        public const int CurrencyViewIndex = 2;

        public const int FirstLocationViewIndex = 3;

        /// <summary>
        /// With FirstLocationViewIndex 3, the last location page is 3 + 3 - 1 = 5, and the arrow
        /// and swipe bounds are all built from this sum.
        /// </summary>
        private const int LocationsAvaliable = 3;

        /// <summary>
        /// PlayerPrefs key for the location page index: LoadDefaultLocationsData writes it and
        /// TryGetCurrentLocationIndex reads it back.
        /// </summary>
        public const string CurrentLocIdx = "CurrentLocIdx";

        public Image Spinner;
        public ViewSwitcher MainViewSwitcher;

        public ArrayOfLocations Locations;

        private AsyncSceneLoader _loader;

        /// <summary>
        /// Seeded from the coin wallet in Initialize and kept in step by the BallanceChanged handler
        /// added there.
        /// </summary>
        public _int Ballance;

        /// <summary>
        /// Page index in MainViewSwitcher, kept within 3..5 by the switch methods; ToBack and
        /// Throttle return to this page.
        /// </summary>
        public int CurrentLocationIndex;

        public _bool IsBackButtonActive;

        public _bool IsShopButtonActive;

        public _bool IsLeftArrowActive;

        public _bool IsRightArrowActive;

        public _bool IsCurrencyViewActive;

        /// <summary>
        /// True while a shop page is shown, so HandleSwipe ignores swipes; ToBack clears it.
        /// </summary>
        private bool _isNotLocation;

        /// <summary>
        /// Levels grouped eight at a time under keys "Set_0", "Set_1" and so on, counted across all
        /// locations; GetLevelPackForSet hands a set to "DeliverSets" requests.
        /// </summary>
        public Dictionary<string, List<Level>> Levels;

        public Region First;
        public Region Second;
        public Region Third;
        public StoreView StoreView;
        public LongPlate ArcadeButton;
        public Group ButtonsGroup;
        public Group CurrencyGroup;
        public InteractableRegion LeftRegion;
        public InteractableRegion RightRegion;
        public LongPlate ItemPurchase0;
        public LongPlate ItemPurchase1;
        public LongPlate ItemPurchase2;
        public Label ItemPurchaseLabel0;
        public Label ItemPurchaseLabel1;
        public Label ItemPurchaseLabel2;
        private IAPManager _iapManager;


        public override void Initialize()
        {
            base.Initialize();

            // Created without a target scene; HandleLevelItemClick later passes the level's Order
            // to LoadAsync, and Update advances the progress each frame.
            _loader = new AsyncSceneLoader(LoadSceneMode.Single);
            // LevelWasLoaded calls AcceptLoad as soon as loading finishes, so the scene change is
            // never held for input.
            _loader.LevelLoaded += LevelWasLoaded;


            // The same coin wallet StoreView buys with.
            Ballance.Value = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance;
            CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).BallanceChanged +=
                (ballance) => { Ballance.Value = ballance; };

            TryInititializeSwipeModule();

            IsShopButtonActive.Value = true;
            IsCurrencyViewActive.Value = true;


            // Must exist before LoadDefaultLocationsData, which fills it.
            Levels = new Dictionary<string, List<Level>>();


            // This call may write CurrentLocIdx, so it has to run before the index is read on the
            // next line.
            LoadDefaultLocationsData();

            CurrentLocationIndex = TryGetCurrentLocationIndex(FirstLocationViewIndex);

            // Only 3, 4 and 5 pick a page here; any other stored value leaves the switcher's own
            // start view.
            if (CurrentLocationIndex == FirstLocationViewIndex)
            {
                MainViewSwitcher.StartView.Value = First.Id;
                MainViewSwitcher.ActiveView = First;
            }

            if (CurrentLocationIndex == FirstLocationViewIndex + 1)
            {
                MainViewSwitcher.StartView.Value = Second.Id;
                MainViewSwitcher.ActiveView = Second;
            }

            if (CurrentLocationIndex == FirstLocationViewIndex + 2)
            {
                MainViewSwitcher.StartView.Value = Third.Id;
                MainViewSwitcher.ActiveView = Third;
            }

            // Subscribes only in play mode, not when the view initializes in the editor.
            if (Application.isPlaying)
                NEvents.EventHub.Current.Subscribe<string, Action<List<Level>>>("DeliverSets", GetLevelPackForSet);

            ResolveVisibilityOfArrows();

            // Applies the saved language to the resource dictionary and refreshes every bound
            // text.
            ResourceDictionary.SetConfiguration(global::Utils.L18N.GetSavedLanguage());
            ResourceDictionary.NotifyObservers();


            // An exception from IAP setup is only logged; everything above has already run, so the
            // menu still opens.
            try
            {
                Debug.Log("Init IAP Manager");
                _iapManager = IAPManager.GetInstance();
                // Subscribed before Init so that GetManager is already attached when
                // initialization completes.
                _iapManager.OnInit += GetManager;
                _iapManager.Init();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                Debug.Log(e.StackTrace);
            }
        }

        /// <summary>
        /// Returns null when nothing is stored under "levels"; otherwise parses the XML that
        /// LoadDefaultLocationsData saved.
        /// </summary>
        private ArrayOfLocations LoadSavedData()
        {
            string loadedInfo = PlayerPrefs.GetString("levels", String.Empty);
            if (String.IsNullOrEmpty(loadedInfo))
                return null;
            return global::Utils.XmlUtillity.ReadXmlFromString<ArrayOfLocations>(loadedInfo);
        }

        /// <summary>
        /// Defaults to FirstLocationViewIndex (3) when no index has been saved yet.
        /// </summary>
        private int TryGetCurrentLocationIndex(int firstLocationViewIndex)
        {
            return PlayerPrefs.GetInt(ManagementMainView.CurrentLocIdx, FirstLocationViewIndex);
        }

        /// <summary>
        /// Page 3 shows only the right arrow, page 5 only the left, and page 4 both.
        /// </summary>
        private void ResolveVisibilityOfArrows()
        {
            if (CurrentLocationIndex == FirstLocationViewIndex)
            {
                IsLeftArrowActive.Value = false;
                IsRightArrowActive.Value = true;
            }
            else if (CurrentLocationIndex == FirstLocationViewIndex + LocationsAvaliable - 1)
            {
                IsLeftArrowActive.Value = true;
                IsRightArrowActive.Value = false;
            }
            else
            {
                IsLeftArrowActive.Value = true;
                IsRightArrowActive.Value = true;
            }
        }

        /// <summary>
        /// Loads location data, fills Levels, and chooses the page and switcher state from the
        /// first set that holds a locked level.
        /// </summary>
        private void LoadDefaultLocationsData()
        {
            var savedData = LoadSavedData();
            if (savedData == null)
            {
                // On first run, falls back to the "Locations" text asset in Resources.
                var data = Resources.Load<TextAsset>("Locations");
                savedData = global::Utils.XmlUtillity.FromTextAsset<ArrayOfLocations>(data);
            }

            // Writes only when nothing is stored yet, so existing progress is never replaced by
            // the bundled defaults.
            var stateInfo = PlayerPrefs.GetString("levels", String.Empty);
            if (String.IsNullOrEmpty(stateInfo) && savedData != null)
            {
                var xmlLocations = global::Utils.XmlUtillity.ToXmlString(savedData);
                PlayerPrefs.SetString("levels", xmlLocations);
            }

            // Sets run on across locations without restarting: with 10 levels in the first
            // location and 6 in the second, Set_0 takes the first eight, and Set_1 takes the last
            // two plus all six of the second.
            int levelsPerSet = 8;
            int index = 0;
            int counter = 0;
            for (int i = 0; i < savedData.Locations.Length; i++)
            {
                for (int j = 0; j < savedData.Locations[i].Levels.Length; j++)
                {
                    if (!Levels.ContainsKey("Set_" + index))
                        Levels.Add("Set_" + index, new List<Level>());
                    Levels["Set_" + index].Add(savedData.Locations[i].Levels[j]);
                    counter++;
                    if (counter == levelsPerSet)
                    {
                        counter = 0;
                        index++;
                    }
                }
            }

            // The first set found that has a locked level decides the saved index and the state,
            // and the method returns there; if no level is locked, neither is changed.
            foreach (var set in Levels)
            {
                var level = set.Value.Find(e => e.Locked == true);
                if (level != null)
                {
                    var levelSetIndex = int.Parse(set.Key.Replace("Set_", string.Empty));
                    // Set n maps to page n + 3, so Set_1 becomes 4.
                    PlayerPrefs.SetInt(ManagementMainView.CurrentLocIdx, levelSetIndex + FirstLocationViewIndex);
                    var locationIndex = FindLocationIndex(level, ref savedData);
                    // Location 1 selects the "Loc2" state and location 0 "Default"; any other
                    // index leaves the state as it was.
                    if (locationIndex == 1)
                        MainViewSwitcher.SetState("Loc2");
                    if (locationIndex == 0)
                        MainViewSwitcher.SetState("Default");

                    return;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first location holding a level with the same Name, or 0 when
        /// none does. When the match is that location's first level, the previous index is returned
        /// instead (0 stays 0), so the first level of location 2 yields 1.
        /// </summary>
        private int FindLocationIndex(Level level, ref ArrayOfLocations locations)
        {
            for (int i = 0; i < locations.Locations.Length; i++)
            {
                var result = locations.Locations[i].Levels.ToList().Find(e => e.Name.Equals(level.Name));
                if (result != null)
                {
                    if (result.Name.Equals(locations.Locations[i].Levels[0].Name)) return i == 0 ? 0 : (i - 1);
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Without a SwipeModule in the scene, locations change only through the arrow buttons.
        /// </summary>
        private void TryInititializeSwipeModule()
        {
            SwipeModule swipeModule = FindObjectOfType<SwipeModule>();
            if (swipeModule != null)
            {
                swipeModule.Swiped += HandleSwipe;
            }
            else
            {
                Debug.LogWarning("SwipeModule Not Found!");
            }
        }

        private void HandleSwipe(global::Components.Swiper.SwipeEventType swipeEventType)
        {
            if (_isNotLocation)
                return;

            // A left swipe goes to the next location and a right swipe to the previous one.
            if (swipeEventType.Equals(Swiper.SwipeEventType.Left))
            {
                SwitchToNextLocation();
            }
            else if (swipeEventType.Equals(Swiper.SwipeEventType.Right))
            {
                SwitchToPrevLocation();
            }
        }

        private void SwitchToPrevLocation()
        {
            Debug.Log("Current Loc: " + CurrentLocationIndex);
            // At page 3 the index does not move, but the arrows are still reset.
            if (CurrentLocationIndex > FirstLocationViewIndex)
            {
                --CurrentLocationIndex;
                MainViewSwitcher.SwitchTo(CurrentLocationIndex);
            }

            if (CurrentLocationIndex == FirstLocationViewIndex)
            {
                IsRightArrowActive.Value = true;
                IsLeftArrowActive.Value = false;
            }
            else
            {
                IsRightArrowActive.Value = true;
                IsLeftArrowActive.Value = true;
            }
        }

        private void SwitchToNextLocation()
        {
            Debug.Log("Current Loc: " + CurrentLocationIndex);
            // Moves forward only from 3 or 4; at 5 the index stays and only the arrows are
            // refreshed.
            if (CurrentLocationIndex < (FirstLocationViewIndex + LocationsAvaliable - 1) &&
                CurrentLocationIndex >= FirstLocationViewIndex)
            {
                ++CurrentLocationIndex;
                MainViewSwitcher.SwitchTo(CurrentLocationIndex);
            }

            if (CurrentLocationIndex == FirstLocationViewIndex + LocationsAvaliable - 1)
            {
                IsRightArrowActive.Value = false;
                IsLeftArrowActive.Value = true;
            }
            else
            {
                IsRightArrowActive.Value = true;
                IsLeftArrowActive.Value = true;
            }
        }

        private void LevelWasLoaded()
        {
            this._loader.AcceptLoad();
        }

        /// <summary>
        /// Answers a "DeliverSets" request with that set's levels; an unknown set name gets no
        /// callback at all.
        /// </summary>
        private void GetLevelPackForSet(string setname , Action<List<Level>> callback)
        {
            if (Levels.ContainsKey(setname))
            {
                callback(Levels[setname]);
            }
        }

        /// <summary>
        /// Waits in real time because Start sets Time.timeScale to 0, which would stall a scaled
        /// wait; then restores time, re-enables navigation and leaves the "Throttle" page.
        /// </summary>
        private IEnumerator Throttle(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            Time.timeScale = 1;
            ViewFieldAnimator.UseUnscaleDeltaTime = true;
            LeftRegion.IsActive.Value = true;
            RightRegion.IsActive.Value = true;
            CurrencyGroup.IsActive.Value = true;
            ButtonsGroup.IsActive.Value = true;
            ArcadeButton.IsActive.Value = true;
            MainViewSwitcher.SwitchTo(CurrentLocationIndex);
            
        }

        private void Start()
        {
         
            ViewFieldAnimator.UseUnscaleDeltaTime = true;
            NEvents.EventHub.Current.Subscribe<Level>(global::Components.EventTypes.LevelClicked, HandleLevelItemClick);
            // Shows the "Throttle" page and keeps navigation disabled until Throttle finishes.
            MainViewSwitcher.SwitchTo("Throttle", false);
            LeftRegion.IsActive.Value = false;
            RightRegion.IsActive.Value = false;
            CurrencyGroup.IsActive.Value = false;
            ButtonsGroup.IsActive.Value = false;
            ArcadeButton.IsActive.Value = false;
      
            // WaitForSecondsRealtime keeps counting after timeScale is zeroed on the next line.
            this.StartCoroutine(Throttle(1.5f));
            Time.timeScale = 0;
        }

        private void Update()
        {
            this._loader.UpdateProgress();
        }

        /// <summary>
        /// Does not touch StoreView.Callback, so selecting a character runs whatever action was
        /// last stored there, or the empty default.
        /// </summary>
        public void ToShop()
        {
            MainViewSwitcher.SwitchTo(ShopViewIndex);
            IsBackButtonActive.Value = true;
            IsShopButtonActive.Value = false;
            _isNotLocation = true;
            IsLeftArrowActive.Value = false;
            IsRightArrowActive.Value = false;
        }

        /// <summary>
        /// Same as ToShop, but also stores the action that StoreView runs when a character is
        /// selected.
        /// </summary>
        public void GoToShop(Action action)
        {
            MainViewSwitcher.SwitchTo(ShopViewIndex);
            IsBackButtonActive.Value = true;
            IsShopButtonActive.Value = false;
            _isNotLocation = true;
            IsLeftArrowActive.Value = false;
            IsRightArrowActive.Value = false;
            this.StoreView.Callback = action;
        }

        /// <summary>
        /// StoreView also calls this when a purchase fails.
        /// </summary>
        public void ToCurrencyShop()
        {
            MainViewSwitcher.SwitchTo(CurrencyViewIndex);
            IsBackButtonActive.Value = true;
            _isNotLocation = true;
            IsShopButtonActive.Value = false;
            IsLeftArrowActive.Value = false;
            IsRightArrowActive.Value = false;
        }

        /// <summary>
        /// Returns from either shop to the saved location page and restores swipes, the shop button
        /// and the arrows.
        /// </summary>
        public void ToBack()
        {
            IsBackButtonActive.Value = false;
            MainViewSwitcher.SwitchTo(CurrentLocationIndex);
            _isNotLocation = false;
            IsShopButtonActive.Value = true;
            ResolveVisibilityOfArrows();
        }

        public void ToPrev()
        {
            Debug.Log("To The Previous Screen");
            SwitchToPrevLocation();
        }

        public void ToNext()
        {
            Debug.Log("To The Next Screen");
            SwitchToNextLocation();
        }

        /// <summary>
        /// A level click opens the character shop first; only when a character is selected does the
        /// callback hide the controls, show the loading page and load the scene numbered by the
        /// level's Order.
        /// </summary>
        public void HandleLevelItemClick(Level level)
        {
            GoToShop(() =>
            {
                Debug.Log("Handling.. " + level.Name);
                IsLeftArrowActive.Value = false;
                IsRightArrowActive.Value = false;
                IsShopButtonActive.Value = false;
                IsCurrencyViewActive.Value = false;
                IsBackButtonActive.Value = false;
                MainViewSwitcher.SwitchTo(ManagementMainView.LoadingViewIndex, false);
                Debug.LogFormat("Level {0} was selected", level.Name);
                StartCoroutine(this._loader.LoadAsync(level.Order));
            });
        }

        /// <summary>
        /// The Social UI opens only when GPlayUtility reports an authorized user; otherwise a
        /// message is logged.
        /// </summary>
        public void OpenAchievents()
        {
            global::Utils.GPlayUtility.IfUserAuthorized(() => ShowGooglePlayGamesAchievementsUI(),
                () => { Debug.Log("Failed to show achievements ui"); });
        }

        public void OpenLeaderboards()
        {
            global::Utils.GPlayUtility.IfUserAuthorized(() => ShowGooglePlayGamesLeaderboardUI(),
                () => { Debug.Log("Failed to show leader board ui"); });
        }

        private void ShowGooglePlayGamesAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        private void ShowGooglePlayGamesLeaderboardUI()
        {
            Social.ShowLeaderboardUI();
        }

        public void GoToArcade()
        {
            LoadAsSingle(global::Utils.SceneIndex.WIP);
        }
        /// <summary>
        /// Each buy button uses the same product ID that GetManager reads to fill that button's
        /// price label.
        /// </summary>
        public void BuyProduct0()
        {
            Debug.Log("Product 0");
            _iapManager.BuyProduct("lw_offer_one");
        }
        public void BuyProduct1()
        {
            
            Debug.Log("Product 1");
            _iapManager.BuyProduct("lw_offer_two");
        }
        public void BuyProduct2()
        {
            
            Debug.Log("Product 2");
            _iapManager.BuyProduct("lw_offer_three");
        }

        /// <summary>
        /// Runs when IAP is ready: stores "AdsFree" as 1 when "no_ads" has a receipt and -1
        /// otherwise, then shows the coin amounts 700, 1500 and 5000 beside each offer's localized
        /// price and currency code.
        /// </summary>
        void GetManager()
        {
            Product product0 = _iapManager.StoreController.products.WithID("lw_offer_one");
            Product product1 = _iapManager.StoreController.products.WithID("lw_offer_two");
            Product product2 = _iapManager.StoreController.products.WithID("lw_offer_three");
             
            Product adsFreeProductIdle = _iapManager.StoreController.products.WithID("no_ads");
            if (adsFreeProductIdle != null && adsFreeProductIdle.hasReceipt)
            {
                PlayerPrefs.SetInt("AdsFree", 1);
            }
            else
                PlayerPrefs.SetInt("AdsFree", -1);
           
            Debug.Log(product0.metadata.isoCurrencyCode);
            Debug.Log(product0.metadata.localizedDescription);
            Debug.Log(product0.metadata.localizedPrice);
            Debug.Log(product0.metadata.localizedPriceString);
            Debug.Log(product0.metadata.localizedTitle);
            
            ItemPurchaseLabel0.Text.Value = IAPManager.OfferN1Value.ToString();
            ItemPurchaseLabel1.Text.Value = IAPManager.OfferN2Value.ToString();
            ItemPurchaseLabel2.Text.Value = IAPManager.OfferN3Value.ToString();
            ItemPurchase0.Text.Value = product0.metadata.localizedPrice+ " "+ product0.metadata.isoCurrencyCode;
            ItemPurchase1.Text.Value = product1.metadata.localizedPrice+ " "+ product1.metadata.isoCurrencyCode;
            ItemPurchase2.Text.Value = product2.metadata.localizedPrice+ " "+ product2.metadata.isoCurrencyCode;
        }
    }
}
