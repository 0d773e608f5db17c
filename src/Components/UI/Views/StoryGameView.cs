/*
 * Drives the story-mode UI. Initialize loads the saved level metas into a tree keyed by set name,
 * mirrors the soft-currency balance and starts the IAP manager, whose init callback fills the
 * price labels and the ads-free flag. While the view is enabled it listens to StoryMode's static
 * events, so level clicks, deaths and level completions raised elsewhere become screen changes
 * through the StoryModeScreenManager created in Start. Buying or finishing a level updates the
 * LevelItemView list, and SaveGame then saves every level's meta. Most transitions use
 * Coroutines.MakeDelayRealtime, which takes a first action, a second action and a delay, because
 * Time.timeScale is often zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Helpers;
using Components.Integrations;
using Components.UI.Views;
using Data;
using MarkLight;
using MarkLight.Animation;
using MarkLight.Views.UI;
using Mem;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Utils;


namespace Components.UI.Views
{
	/// <summary>
	/// Ballance and IsPause are MarkLight observable fields, so setting their Value updates
	/// whatever UI is bound to them.
	/// </summary>
	public class StoryGameView : View
	{
		private const string Throttle              = "Throttle";
		private const string GameController        = "GameController";
		private const string First                 = "First";
		private const string Second                = "Second";
		private const string Third                 = "Third";
		private const string Fourth                = "Fourth";
		private const string Last                  = "Fourth";
		private const string LoadingScreen         = "LoadingScreen";
		private const string StoreScreenView       = "StoreScreenView";
		private const string CurrencyScreen        = "CurrencyScreen";
		private const string PauseScreen           = "PauseScreen";
		private const string SettingsScreen        = "SettingsScreen";
		private const string ResultScreen          = "ResultState";
		private const string AdvertisementScreen   = "AdvertisementScreen";
		private const string OfferScreen           = "OfferScreen";
		private const string ArcadeUnlockNotificationScreen = "ArcadeUnlockNotificationScreen";
		public        ViewSwitcher                  Screens;
		public         SwipeModule                   SwipeModule;
		public InteractableRegion          LeftArrow;
		public InteractableRegion          RightArrow;
		public Region BackButton;
		public Region Options;
		public Group ButtonsGroup;
		public Group CurrencyGroup;
		public Group CurrencyGroupInGame;
		public _int  Ballance;
		public _bool IsPause;
		public ContentPlate ArcadeButton;
		
		/// <summary>
		/// Starts at 2, but Initialize overwrites it in play mode with GetIndexOfNextToPayLevel,
		/// which can return -1. It is passed to every set callback in GetLevelPackForSet.
		/// </summary>
		private int _indexOfLevelToNextToOpen = 2;
		/// <summary>
		/// Level metas grouped by set name, built once in Initialize. GetLevelPackForSet only
		/// answers for names present here.
		/// </summary>
		private Dictionary<string, List<LevelMeta>> _levelTree;
		/// <summary>
		/// Holds one entry per saved meta, in saved order, with that meta's Locked flag: true means
		/// locked.
		/// </summary>
		private List<bool> _lockedLevels;
		private StoryModeScreenManager _screenManager;
		/// <summary>
		/// Created empty in Initialize and filled elsewhere through LevelViews. The loops here skip
		/// views whose Level is null.
		/// </summary>
		private List<LevelItemView> _levelViews;
		/// <summary>
		/// Set by GoToArcadeMode so that OnCharcterSelected loads scene 2 instead of a story level.
		/// Nothing in this class clears it.
		/// </summary>
		private bool _isArcadeLoad;
		/// <summary>
		/// True from OnPlayerDead until a restart's first action runs. ShowAd and the offer
		/// handlers read it to choose between restarting and showing results.
		/// </summary>
		private bool _playerIsDead;

		public List<LevelItemView> LevelViews
		{
			get
			{
				return _levelViews;
			}

			set
			{
				_levelViews = value;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			// Copies the current balance now, and the subscription below keeps it in step
			// afterwards.
			Ballance.Value = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance;
			CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).BallanceChanged += ballance => { Ballance.Value = ballance; };
			var levelHelper = new LevelHelper();
			var metas       = levelHelper.LoadSavedLevelMetas();
			_levelTree = levelHelper.BuildLevelTree(metas);
			_lockedLevels = new List<bool>();
			// Replaces the list created just above. Each entry is one meta's Locked value, and
			// GetIndexOfNextToPayLevel scans them.
			_lockedLevels = metas.Metas.ToList().Select(s => s.Locked).ToList();
			_levelViews = new List<LevelItemView>();
			// Only in play mode; outside it the default index 2 stays.
			if (Application.isPlaying)
			{
				_indexOfLevelToNextToOpen = GetIndexOfNextToPayLevel();
			}
			
			// If GetInstance or Init throws, the error is only logged and the view still finishes
			// initializing.
			try
			{
				Debug.Log("Init IAP Manager");
				_iapManager = IAPManager.GetInstance();
				// Subscribing before Init means the callback is already attached when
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
		/// StoryMode's events are static and outlive this view, so handlers are attached here and
		/// removed in OnDisable.
		/// </summary>
		private void OnEnable()
		{
			StoryMode.OnPlayerDead                  += OnPlayerDead;
			StoryMode.OnDeliverSet                  += GetLevelPackForSet;
			StoryMode.LevelButtonClicked            += HandleLevelItemClick;
			StoryMode.OnLevelFinished               += OnLevelFinished;
			// UI animations run on unscaled time while the view is enabled, so they still move
			// while Time.timeScale is zero.
			ViewFieldAnimator.UseUnscaleDeltaTime = true;
		}

		private void OnDisable()
		{
			StoryMode.OnPlayerDead                  -= OnPlayerDead;
			StoryMode.OnDeliverSet                  -= GetLevelPackForSet;
			StoryMode.LevelButtonClicked            -= HandleLevelItemClick;
			StoryMode.OnLevelFinished               -= OnLevelFinished;
			ViewFieldAnimator.UseUnscaleDeltaTime = false;
		}




		private void Start()
		{
			// SetScreen depends on this manager, so any SetScreen call before Start would hit a
			// null field.
			_screenManager = new StoryModeScreenManager(this, new FixedHistory<string>(10), FindObjectOfType<MusicManager>());
			// On first run the flag is stored as 999. A positive value means the arcade unlock
			// notice is still pending; a negative value means arcade is unlocked (see
			// ArcadeIsReady).
			if (!PlayerPrefs.HasKey("Arcade_Notification"))
			{
				PlayerPrefs.SetInt("Arcade_Notification", 999);
			}

			SetScreen(Throttle);
			// The first action pauses the game. After 0.5 the second shows the map and shows the
			// arcade button only when the flag is negative.
			StartCoroutine(Coroutines.MakeDelayRealtime(() => { Time.timeScale = 0f; }, () => {
				SetScreen(First);
				ArcadeButton.IsActive.Value = PlayerPrefs.GetInt("Arcade_Notification") < 0;
			}, 0.5f));
			
			UpdateLeaderboard();
		}

		/// <summary>
		/// Reads per-level counters from PlayerPrefs (0 when absent) and sends them to achievement
		/// groups and leaderboards. Skunks go to achievements only.
		/// </summary>
		private void UpdateLeaderboard()
		{
			AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("TreesForLevel", 0),
													 "ACHIEVEMENT_TREES_1",
													 "ACHIEVEMENT_TREES_2",
													 "ACHIEVEMENT_TREES_3",
													 "ACHIEVEMENT_TREES_4",
													 "ACHIEVEMENT_TREES_5");

			GPlayUtility.PostScore("CgkIjNSb3YAdEAIQAw", PlayerPrefs.GetInt("TreesForLevel", 0));
			
			AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("BearsForLevel", 0),
			                                         "ACHIEVEMENT_BEARS_1",
			                                         "ACHIEVEMENT_BEARS_2",
			                                         "ACHIEVEMENT_BEARS_3",
			                                         "ACHIEVEMENT_BEARS_4");
			GPlayUtility.PostScore("CgkIjNSb3YAdEAIQBA", PlayerPrefs.GetInt("BearsForLevel", 0));
			
			AchievementHelper.Current.IncrementGroup(PlayerPrefs.GetInt("SkunksForLevel", 0),
			                                         "ACHIEVEMENT_SKUNKS_1",
			                                         "ACHIEVEMENT_SKUNKS_2",
			                                         "ACHIEVEMENT_SKUNKS_3",
			                                         "ACHIEVEMENT_SKUNKS_4");
		}


		private void SetScreen(string id, bool animate = true, bool disabledHistory = false)
		{
			_screenManager.SetScreen(id, animate, disabledHistory);
		}

		/// <summary>
		/// A death either restarts the current level after 1.5, or first shows an ad or offer when
		/// NeedAds says so.
		/// </summary>
		private void OnPlayerDead()
		{
			Debug.Log("On Player Dead");
			_playerIsDead = true;
			// NeedAds also increments the ad rate, so every death counts toward the next ad.
			var needAds = NeedAds();
			if (!needAds)
			{
				// Restart sequence: loading screen, restart event, clear the death flag and pause;
				// after the delay the game screen returns and time resumes.
				StartCoroutine(Coroutines.MakeDelayRealtime(() => {
					SetScreen(LoadingScreen);
					StoryMode.RestartLevel(StoryMode.Current.Level.Id);
					_playerIsDead = false;
					Time.timeScale = 0f;
				}, () => {
					SetScreen(GameController);
					Time.timeScale = 1f;
				}, 1.5f));
			}
			else
			{
				// The type is resolved again here rather than reusing the one inside NeedAds.
				var type = AdvertisementHelper.ResolveTypeOfAd();
				Debug.Log(type);
				ShowAd(type);
			}
		}

		/// <summary>
		/// Every call increments AdvertisementHelper's rate, so it is called once per death or
		/// finish. Returns true only when ads are enabled and the resolved type is not None.
		/// </summary>
		private bool NeedAds()
		{
			AdvertisementHelper.IncrementRate();
			var type = AdvertisementHelper.ResolveTypeOfAd();
			Debug.Log("Resolved Ad : " + type);
			if (AdvertisementHelper.Enabled() && !type.Equals(AdvertisementHelper.ShowType.None))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// After an ad, isLevelFinished picks what follows: the result screen when a level has
		/// ended, or a level restart after a death. The ad result passed to the callback is ignored
		/// either way.
		/// </summary>
		private void ShowAd(AdvertisementHelper.ShowType type, bool isLevelFinished = false)
		{
			switch (type)
			{
				case AdvertisementHelper.ShowType.Ad:
					Debug.Log("Add Time");
					StartCoroutine(Coroutines.MakeDelayRealtime(() => {
						SetScreen(AdvertisementScreen);
					}, () => {
						if (isLevelFinished)
						{
							AdvertisementHelper.ShowAdvertisement(result => {
								// The first action does nothing, so this pair only delays the
								// result screen by 1.5.
								StartCoroutine(Coroutines.MakeDelayRealtime(() => {
									return;
								}, () => {
									SetScreen(ResultScreen);
								}, 1.5f));
							});
						}
						else
						{
							AdvertisementHelper.ShowAdvertisement(result => {
								StartCoroutine(Coroutines.MakeDelayRealtime(() => {
									
									SetScreen(LoadingScreen);
									StoryMode.RestartLevel(StoryMode.Current.Level.Id);
									_playerIsDead = false;
									Time.timeScale = 0f;
								}, () => {
									SetScreen(GameController);
									Time.timeScale = 1f;
								}, 1.5f));
							});
						}
					}, 1.5f));
					break;
				case AdvertisementHelper.ShowType.Offer:
					// Nothing else happens here; the flow resumes only when OnOfferDenied or
					// OnOfferAplly is called.
					SetScreen(OfferScreen);
					break;
				case AdvertisementHelper.ShowType.None:
					// With type None, only a dead player is restarted; after a level end nothing
					// happens.
					if (_playerIsDead)
					{
						StartCoroutine(Coroutines.MakeDelayRealtime(() => {
							SetScreen(LoadingScreen);
							StoryMode.RestartLevel(StoryMode.Current.Level.Id);
							_playerIsDead = false;
							Time.timeScale = 0f;
						}, () => {
							SetScreen(GameController);
							Time.timeScale = 1f;
						}, 1.5f));
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// Handles StoryMode.DeliverSet. It answers with the set's metas, the next-to-pay index and
		/// this view. An unknown set name gets no callback.
		/// </summary>
		private void GetLevelPackForSet(string setname, Action<List<LevelMeta>, int, StoryGameView> callback)
		{
			if (_levelTree.ContainsKey(setname))
			{
				callback.Invoke(_levelTree[setname], _indexOfLevelToNextToOpen, this);
			}
		}

		/// <summary>
		/// An open level becomes current and the store screen opens. A closed level that is not
		/// locked is bought with soft currency. Locked levels and failed purchases do nothing.
		/// </summary>
		public void HandleLevelItemClick(LevelItemView levelItemView)
		{
			if (levelItemView.IsOpen)
			{
				StoryMode.Current = levelItemView;
				SetScreen(StoreScreenView);
			}
			else
			{
				if (levelItemView.IsLocked.Value)
				{
					return;
				}

				// The level opens only if the soft wallet withdrew the cost.
				var buyed = StoryMode.BuyLevel(levelItemView.Level.Cost);
				if (buyed)
				{
					Analitycs.AnalitycEvents.Increment(Analitycs.AnalitycEvents.UnlockLevelByCoins);
					levelItemView.SetLevelOpen();
					var id = levelItemView.Level.Id;
					foreach (var view in LevelViews)
					{
						if (view.Level == null)
						{
							continue;
						}
						
						if (view.Level.Id == id + 1)
						{
							view.SetLevelForBuying();
						}
						// Checked for every view: once level 2 is open, the arcade button shows
						// and the flag goes negative, which also stops the unlock notice in
						// OnLevelFinished.
						if (view.Level.Id == 2 && view.IsOpen.Value)
						{
							ArcadeButton.IsActive.Value = true;
							PlayerPrefs.SetInt("Arcade_Notification", -999);
						}
					}

					// Saves right away so the purchase is stored.
					SaveGame();
				}
			}
		}

		/// <summary>
		/// Returns the index of the first locked entry that directly follows an unlocked one.
		/// Example: flags [false, false, true, true] give 2. Returns -1 when all entries are
		/// locked, all are unlocked, or there are fewer than two.
		/// </summary>
		private int GetIndexOfNextToPayLevel()
		{
			for (int i = 0; i < _lockedLevels.Count - 1; i++)
			{
				if (_lockedLevels[i] == false && _lockedLevels[i + 1])
				{
					return i + 1;
				}
			}

			return -1;
		}

		/// <summary>
		/// Stars and unlocks are saved first. Then it shows either the one-time arcade notice or
		/// the results, possibly behind an ad or offer.
		/// </summary>
		private void OnLevelFinished()
		{
			SetStars();
			SaveGame();
			UpdateLeaderboard();

			// The notice shows only when finishing level 2 while the flag is positive. Setting the
			// flag to -999 keeps it from showing again and makes ArcadeIsReady true.
			if (PlayerPrefs.HasKey("Arcade_Notification") && PlayerPrefs.GetInt("Arcade_Notification", -999) > 0 && StoryMode.Current.Level.Id == 2)
			{
				SetScreen(ArcadeUnlockNotificationScreen);
				PlayerPrefs.SetInt("Arcade_Notification", -999);
			}
			else
			{
				// NeedAds is reached only on this branch, so showing the notice does not advance
				// the ad rate.
				var needAds = NeedAds();
				if (!needAds)
				{
					SetScreen(ResultScreen);
				}
				else
				{
					var type = AdvertisementHelper.ResolveTypeOfAd();
					Debug.Log(type);
					ShowAd(type, true);
				}
			}
		}

		/// <summary>
		/// Builds the save from the views: it unlocks the level after the current one, collects
		/// every non-null Level, sorts by Id and saves them as Version 1. Views without a Level are
		/// left out of the save.
		/// </summary>
		private void SaveGame()
		{
			var metas = new List<LevelMeta>();
			foreach (var levelView in LevelViews)
			{
				if (levelView != null && levelView.Level != null)
				{
					// With no current level, nothing is unlocked and the metas are only saved.
					if (StoryMode.Current != null && StoryMode.Current.Level.Id + 1 == levelView.Level.Id)
					{
						levelView.Level.Locked = false;
						levelView.SetLevelOpen();
					}

					metas.Add(levelView.Level);
				}
			}

			// Views may be in any order, so the metas are sorted to save them by ascending Id.
			metas.Sort((a, b) => a.Id.CompareTo(b.Id));

			var metasToSave = new LevelMetas {Metas = metas.ToArray(), Version = 1};
			var helper      = new LevelHelper();
			helper.Save(metasToSave);
		}

		public bool ArcadeIsReady()
		{
			// True only once the flag is negative, which HandleLevelItemClick and OnLevelFinished
			// set.
			return PlayerPrefs.HasKey("Arcade_Notification") && PlayerPrefs.GetInt("Arcade_Notification", -999) < 0;
		}
		
		public void ToPrev()
		{
			SetScreen(_screenManager.GetPrevScreen());
		}

		public void ToNext()
		{
			SetScreen(_screenManager.GetNextScreen());
		}

		public void GoToArcadeMode()
		{
			// Reuses the store screen; this flag makes OnCharcterSelected load scene 2 instead of
			// a level.
			_isArcadeLoad = true;
			SetScreen(StoreScreenView);
		}

		public void OpenAchievents()
		{
			// The second action runs when the user is not authorized, and it only logs.
			GPlayUtility.IfUserAuthorized(ShowGooglePlayGamesAchievementsUI, () =>
			{
				Debug.Log("Failed to show achievements ui");
			});
		}
		
		public void OpenLeaderboards()
		{
			GPlayUtility.IfUserAuthorized(ShowGooglePlayGamesLeaderboardUI, () =>
			{
				Debug.Log("Failed to show leader board ui");
			});
		}

		private void ShowGooglePlayGamesAchievementsUI()
		{
			Social.ShowAchievementsUI();
		}

		private void ShowGooglePlayGamesLeaderboardUI()
		{
			Social.ShowLeaderboardUI();
		}
		
		public void ToBack()
		{
			_screenManager.Back();
		}

		public void ToCurrencyShop()
		{
			SetScreen(CurrencyScreen);
		}
		
		/// <summary>
		/// IsPause is never set true here. Pausing zeroes time and shows the pause screen. Resuming
		/// goes back one screen and clears IsPause only if that lands on the game screen, while
		/// time resumes either way.
		/// </summary>
		public void ToPauseState()
		{
			if (!IsPause.Value)
			{
				Time.timeScale = 0f;
				SetScreen(PauseScreen);
			}
			else
			{
				_screenManager.Back();
				if (_screenManager.CurrentScreenId.Equals(GameController))
				{
					IsPause.Value = false;
				}

				Time.timeScale = 1f;
			}
			
		}

		public void OpenSettings()
		{
			SetScreen(SettingsScreen);
		}

		public void RestartLevel()
		{
			// A player-requested restart: it raises ReloadLevel rather than RestartLevel, waits 1
			// and leaves _playerIsDead unchanged.
			StartCoroutine(Coroutines.MakeDelayRealtime(() => {
				SetScreen(LoadingScreen);
				Debug.Log("Level is " + StoryMode.Current.Level.Id);
				StoryMode.ReloadLevel(StoryMode.Current.Level.Id);
				Time.timeScale = 0f;
			}, () => {
				SetScreen(GameController);
				Time.timeScale = 1f;
			}, 1f));
		}

		/// <summary>
		/// Stars are written only while the stored count is below 3, so a level with 3 keeps them.
		/// Example: finishing level 4 opens 5 and makes 6 buyable.
		/// </summary>
		private void SetStars()
		{
			var id = StoryMode.Current.Level.Id;
			foreach (var view in LevelViews)
			{
				if (view == null || view.Level == null)
				{
					continue;
				}

				if (view.Level.Id == id)
				{
					if (view.Level.Stars < 3)
					{
						var     stars        = StoryMode.GetStars();
						Debug.Log("Stars:" + stars);
						view.SetStars(stars);
					}
				}

				if (view.Level.Id == id + 1)
				{
					view.SetLevelOpen();
				}

				if (view.Level.Id == id + 2)
				{
					view.SetLevelForBuying();
				}
			}
		}

		public void GoToMap()
		{
			Time.timeScale = 0f;
			SetScreen(First);
		}


		/// <summary>
		/// Makes the view with the next Id current and loads it after 1. If no such view exists,
		/// nothing happens.
		/// </summary>
		public void LoadNextLevel()
		{
			var id = StoryMode.Current.Level.Id;
			foreach (var view in LevelViews)
			{
				if (view.Level == null)
				{
					continue;
				}
				
				if (view.Level.Id == id + 1)
				{
					StoryMode.Current = view;
					Debug.Log("Level is " + view.Level.Id);
					StartCoroutine(Coroutines.MakeDelayRealtime(() => {
						SetScreen(LoadingScreen);
						StoryMode.LoadLevel(StoryMode.Current.Level.Id);
						Time.timeScale = 0f;
					}, () => {
						SetScreen(GameController);
						Time.timeScale = 1f;
					}, 1f));
				}
			}
		}


		public void OnOfferDenied()
		{
			// After a level end it shows the results; after a death it restarts the level.
			if (!_playerIsDead)
			{
				SetScreen(ResultScreen);
			}
			else
			{
				StartCoroutine(Coroutines.MakeDelayRealtime(() => {
					SetScreen(LoadingScreen);
					StoryMode.RestartLevel(StoryMode.Current.Level.Id);
					_playerIsDead = false;
					Time.timeScale = 0f;
				}, () => {
					SetScreen(GameController);
					Time.timeScale = 1f;
				}, 1.5f));
			}
		}

		public void OnOfferAplly()
		{
			// Starts the no_ads purchase, then routes like OnOfferDenied: after a level end it shows
			// the results; after a death it restarts the level.
			_iapManager.BuyProduct(IAPManager.NoAds);
			if (!_playerIsDead)
			{
				SetScreen(ResultScreen);
			}
			else
			{
				StartCoroutine(Coroutines.MakeDelayRealtime(() => {
					SetScreen(LoadingScreen);
					StoryMode.RestartLevel(StoryMode.Current.Level.Id);
					_playerIsDead = false;
					Time.timeScale = 0f;
				}, () => {
					SetScreen(GameController);
					Time.timeScale = 1f;
				}, 1.5f));
			}
		}

		/// <summary>
		/// Applies the skin and shows loading. After 1 it either loads StoryMode.Current's level
		/// and resumes time, or, for arcade, loads build scene 2.
		/// </summary>
		public void OnCharcterSelected()
		{
			StoryMode.ChangePlayerSkin();
			StartCoroutine(Coroutines.MakeDelayRealtime(() => {
				SetScreen(LoadingScreen);
			}, () => {
				if (!_isArcadeLoad)
				{
					SetScreen(GameController);
					StoryMode.LoadLevel(StoryMode.Current.Level.Id);
					Time.timeScale = 1f;

				}
				else
				{
					Debug.Log("Load Scene");
					SceneManager.LoadScene(SceneIndex.WIP);
				}
			}, 1f));
		}

		public void GoToCurrencyStore()
		{
			SetScreen(CurrencyScreen);
		}

		public void AcceptOfferGoToArcade()
		{
			// Loads scene 2 directly, without using _isArcadeLoad.
			StartCoroutine(Coroutines.MakeDelayRealtime(() => {
				SetScreen(LoadingScreen);
			}, () => {
				SceneManager.LoadScene(SceneIndex.WIP);
			}, 1f));
		}

		public void DeclineOfferGoToArcade()
		{
			SetScreen(ResultScreen);
		}


#region IAP

		/// <summary>
		/// Assigned in Initialize; the BuyProduct methods depend on it.
		/// </summary>
		private IAPManager _iapManager;
		public LongPlate ItemPurchase0;
		public LongPlate ItemPurchase1;
		public LongPlate ItemPurchase2;
		public Label ItemPurchaseLabel0;
		public Label ItemPurchaseLabel1;
		public Label ItemPurchaseLabel2;

		/// <summary>
		/// Each button buys one fixed product id, the same three ids GetManager prices.
		/// </summary>
		public void BuyProduct0()
		{
			_iapManager.BuyProduct("lw_offer_one");
		}

		public void BuyProduct1()
		{
			_iapManager.BuyProduct("lw_offer_two");
		}
		public void BuyProduct2()
		{
			_iapManager.BuyProduct("lw_offer_three");
		}


		/// <summary>
		/// Runs once the IAP manager finishes init. It records AdsFree as 1 when no_ads has a
		/// receipt and -1 otherwise, then fills in the amount and localized price with ISO code for
		/// each pack.
		/// </summary>
		private void GetManager()
		{
		  Product product0 = _iapManager.StoreController.products.WithID("lw_offer_one");
		  Product product1 = _iapManager.StoreController.products.WithID("lw_offer_two");
		  Product product2 = _iapManager.StoreController.products.WithID("lw_offer_three");
		  var adsProduct = _iapManager.StoreController.products.WithID("no_ads");
		  if (adsProduct != null && adsProduct.hasReceipt)
		    PlayerPrefs.SetInt("AdsFree", 1);
		  else
		    PlayerPrefs.SetInt("AdsFree", -1);

		  // The amounts shown on these labels are fixed in code, not read from the store.
		  ItemPurchaseLabel0.Text.Value = IAPManager.OfferN1Value.ToString();
		  ItemPurchaseLabel1.Text.Value = IAPManager.OfferN2Value.ToString();
		  ItemPurchaseLabel2.Text.Value = IAPManager.OfferN3Value.ToString();

		  ItemPurchase0.Text.Value = product0.metadata.localizedPrice + " " + product0.metadata.isoCurrencyCode;
		  ItemPurchase1.Text.Value = product1.metadata.localizedPrice + " " + product1.metadata.isoCurrencyCode;
		  ItemPurchase2.Text.Value = product2.metadata.localizedPrice + " " + product2.metadata.isoCurrencyCode;

		}

#endregion

	}
}
