/*
 * Drives the arcade HUD and its screen flow through a MarkLight ViewSwitcher. The static
 * ArcadeMode class keeps the current and best score in PlayerPrefs and relays player-death and
 * score events. ArcadeGameView listens to those events only while it is enabled. On death the view
 * picks an ad screen, an ad-removal offer or the results screen. From results the player can
 * revive with coins or a rewarded ad, restart, or leave for scene 1. Pausing sets Time.timeScale
 * to 0, so every timed step in the view waits in real time.
 */
namespace Components.UI.Views
{
		using System;
		using System.Collections;
		using System.Collections.Generic;
		using Assets.Scripts.Components;
		using MarkLight;
		using MarkLight.Views.UI;
		using UnityEngine;
		using UnityEngine.Advertisements;
		using UnityEngine.SceneManagement;
		using Utils;
		using Label = MarkLight.Views.UI.Label;
		using Random = UnityEngine.Random;

		/// <summary>
		/// Static relay between gameplay code and the view; besides its subscribers, its only state
		/// lives in PlayerPrefs.
		/// </summary>
		public static class ArcadeMode
		{
				public enum EventType
				{
						PlayerDead,
						ScoreChanged,
				}

				private const string ArcadeScoreKey = "arcade_score";
				private const string ArcadeBestScoreKey = "arcade_best_score";
				/// <summary>
				/// The results screen checks and withdraws this amount for coin revives, not the
				/// view's own private ReviveCost.
				/// </summary>
				public const int ReviveCost = 99;

				/// <summary>
				/// Both events start with an empty handler, so Invoke never meets a null delegate,
				/// even after every subscriber has unsubscribed.
				/// </summary>
				public static event Action OnPlayerDead = () => { };

				public static event Action<int> OnScoreChanged = (score) => { };

				public static int GetScore()
				{
						// Returns 0 when nothing has been saved yet.
						return PlayerPrefs.GetInt(ArcadeScoreKey, 0);
				}

				public static int GetBestScore()
				{
						return PlayerPrefs.GetInt(ArcadeBestScoreKey, 0);
				}

				public static void SaveScore(int score)
				{
						PlayerPrefs.SetInt(ArcadeScoreKey, score);
				}

				public static void SaveBestScore(int score)
				{
						// Overwrites without comparing; ShowResults checks that the new score is
						// higher before calling this.
						PlayerPrefs.SetInt(ArcadeBestScoreKey, score);
				}

				/// <summary>
				/// Each overload reacts only to the event type that matches its signature:
				/// FireEvent(ScoreChanged) without data, or FireEvent(PlayerDead, n), does nothing.
				/// </summary>
				public static void FireEvent(EventType eventType)
				{
						if (eventType.Equals(EventType.PlayerDead))
						{
								OnPlayerDead.Invoke();
						}
				}

				public static void FireEvent(EventType eventType, int data)
				{
						if (eventType.Equals(EventType.ScoreChanged))
						{
								OnScoreChanged.Invoke(data);
						}
				}
		}

		/// <summary>
		/// Screen controller for arcade play. Its public _bool, _string and _int fields are
		/// MarkLight view fields read by the layout, and its public methods are button targets.
		/// </summary>
		public class ArcadeGameView : View
		{
				/// <summary>
				/// Placement id of the rewarded revive video; IsReady is checked against it before
				/// showing.
				/// </summary>
				private const string AdReviveId = "reviveRewardedVideo";
				/// <summary>
				/// Ids of ViewSwitcher children passed to SetScreen; they must match the screen
				/// names in the view's layout.
				/// </summary>
				private const string Results = "Results";
				private const string PauseScreen = "PauseScreen";
				private const string InGameScreen = "InGameScreen";
				private const string LoadingScreen = "LoadingScreen";
				private const string SettingsScreen = "SettingsScreen";
				private const string StoreScreen = "StoreScreenView";
				private const string AdsScreen = "AdsScreen";
				private const string AdRemoveOffer = "AdRemoveOffer";

				private const string CurrencyScreen = "CurrencyScreen";

				private const int ReviveCost = 300;
				/// <summary>
				/// ShowResults enables the revive buttons only while _tries is below this value, so
				/// a run offers revive on at most two results screens.
				/// </summary>
				private const int MaxTries = 2;

				public ViewSwitcher ScreenSwitcher;

				public Region Options;
				public Group CurrencyGroup;
				public _int Ballance;
				public _bool IsPause;

				public _string Language;

				public _bool IsPlayerLoose;

				public Label ArcadeScore;
				public Label ArcadeBestScore;

				public _bool SoundEnabled;
				public _bool MusicEnabled;

				public _string MusicEnabledText;
				public _string SoundEnabledText;

				public StoreView StoreScreenView;

				public Region ReviveByCoin;
				public ContentPlate ReviveByCoinButton;

				public Region ReviveByAd;
				public Plate ReviveByAdButton;

				/// <summary>
				/// Overlay flags. Update and ToPauseState test them in the order settings, currency
				/// store, character store to decide what a back press returns to.
				/// </summary>
				private bool _isSettingsOpened;
				private bool _isGameOnPause;
				/// <summary>
				/// Plain copy of IsPlayerLoose; the two are always set together.
				/// </summary>
				private bool _isPlayerLoose;
				private bool _isCharacterStoreOpened;
				private bool _isCurrencyStoreOpened;

				private string _currentScreen;
				private MusicManager _musicManager;

				/// <summary>
				/// Counts results screens shown since the last restart; ShowResults increments it
				/// and RestartLevel resets it.
				/// </summary>
				private int _tries;

				/// <summary>
				/// Seeds the balance field and follows later wallet changes, applies the saved
				/// language, and resets pause, loss and sound flags. It then starts IAP, whose
				/// OnInit callback GetManager fills in the store prices.
				/// </summary>
				public override void Initialize()
				{
						base.Initialize();
						this.Ballance.Value = Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).Balance;
						Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).BallanceChanged +=
						(ballance) => { this.Ballance.Value = ballance; };

						ResourceDictionary.SetConfiguration(L18N.GetSavedLanguage());
						ResourceDictionary.NotifyObservers();
						Language.Value = L18N.Is(L18N.GetSavedLanguage());

						this.IsPause.Value = false;
						this.IsPlayerLoose.Value = false;

						this._isPlayerLoose = false;
						this.MusicEnabled.Value = true;
						this.SoundEnabled.Value = true;
						this.MusicEnabledText.Value = "On";
						this.SoundEnabledText.Value = "On";

						// A failure here is only logged and Initialize returns, leaving
						// _iapManager possibly uninitialised; BuyProduct0-2 and GetManager rely on
						// it.
						try
						{
								Debug.Log("Init IAP Manager");
								this._iapManager = Integrations.IAPManager.GetInstance();
								this._iapManager.OnInit += GetManager;
								this._iapManager.Init();
						}
						catch (Exception e)
						{
								Debug.Log(e.Message);
								Debug.Log(e.StackTrace);
								return;
						}
				}

				/// <summary>
				/// Plays the video only when it is ready, and revives only on a Finished result; a
				/// skipped or failed video leaves the results screen in place. The ad rate counter
				/// is bumped whether or not a video played.
				/// </summary>
				private void ReviveViaRewardedVideo()
				{
						Debug.Log("Revive by ad video");
						if (Advertisement.IsReady(AdReviveId))
						{
								Integrations.AdvertisementHelper.ShowAdvertisement(AdReviveId, results =>
								{
										if (results.Equals(ShowResult.Finished))
										{
												Analitycs.AnalitycEvents.Increment(Analitycs.AnalitycEvents.UseReviveByAd);
												this.RevivePlayer(ReviveType.Ad, () => { });
										}
								});
						}
						else
						{
								Debug.Log("Cannot Revive");
						}

						Integrations.AdvertisementHelper.IncrementRate();
				}

				/// <summary>
				/// Opens the character store from results; the flag makes a back press return to
				/// Results.
				/// </summary>
				private void ToCharacterShop()
				{
						Debug.Log("Open Charater Shop");
						this.SetScreen(StoreScreen);
						this._isCharacterStoreOpened = true;
						this.IsPause.Value = true;
						this.ArcadeBestScore.IsActive.Value = false;
						this.ArcadeScore.IsActive.Value = false;
				}

				/// <summary>
				/// Starts a new run: it destroys the player, clears the level modules, spawns a
				/// fresh player at MainSpawn, and resets the score label and the revive counter.
				/// </summary>
				private void RestartLevel()
				{
						Debug.Log("Restart Level");
						this.Options.IsActive.Value = false;
						this.HideIngameUiElements();

						this.SetScreen(LoadingScreen);

						var player = FindObjectOfType<Assets.Scripts.Components.Player>();
						var playerName = player.name;
						var mainSpawn = GameObject.Find("MainSpawn");
						var camera = Camera.main.GetComponent<CameraFollow>();

						// The camera target is cleared before the player it follows is destroyed.
						camera.Target = null;
						Destroy(player.gameObject);

						var prefabFactory = FindObjectOfType<PrefabFactory>();
						prefabFactory.ClearModules();

						// The new player keeps the old object's name and stays inactive while
						// arcade mode is enabled and the camera is moved; it is activated
						// afterwards.
						var newPlayer = Instantiate(prefabFactory.PlayerPrefab, mainSpawn.transform.position,
								Quaternion.identity);
						newPlayer.name = playerName;
						newPlayer.SetActive(false);
						var playerController = newPlayer.GetComponent<Assets.Scripts.Components.Player>();
						playerController.EnableArcadeMode();

						// The camera jumps to the spawn point but keeps its own depth: a spawn at
						// (3,1,0) with the camera at z -10 gives (3,1,-10).
						var z = camera.transform.position.z;
						camera.transform.position = mainSpawn.transform.position;
						camera.transform.position += Vector3.forward*z;
						camera.Target = playerController.transform;
						prefabFactory.Target = playerController.transform;

						newPlayer.SetActive(true);
						// Game time stays frozen behind the loading screen until the real-time
						// delay sets timeScale back to 1 after 0.5 s.
						Time.timeScale = 0;
						this.IsPlayerLoose.Value = false;
						this._isPlayerLoose = false;

						this.StartCoroutine(this.MakeDelayRealtime(() =>
						{
								this.SetScreen(InGameScreen);
								this.ArcadeScore.Text.Value = "0";
								this.Options.IsActive.Value = true;
								this.IsPause.Value = false;
								this.ShowIngameUiElements();
								Time.timeScale = 1;
						}, 0.5f));

						// Reset here, so a fresh run again gets revive offers on its first two
						// deaths.
						this._tries = 0;
						Integrations.AdvertisementHelper.IncrementRate();
				}

				/// <summary>
				/// Revives only if the withdrawal succeeds; with too small a balance nothing
				/// happens and the results screen stays.
				/// </summary>
				private void ReviveViaCoins()
				{
						Debug.Log("Revive by coins");
						if (Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).TryWithdraw(ArcadeMode.ReviveCost))
						{
								Analitycs.AnalitycEvents.Increment(Analitycs.AnalitycEvents.UseReviveByCoins);
								this.RevivePlayer(ReviveType.Money, () => { });
								Integrations.AdvertisementHelper.IncrementRate();
						}
				}

				/// <summary>
				/// Unpauses first so HandlePause restores timeScale. It then hands
				/// Coroutines.MakeDelayRealtime a UI step that hides the HUD and a load of scene
				/// index 1, with a 1 s delay.
				/// </summary>
				private void GoToMap()
				{
						if (this.IsPause.Value)
						{
								this.HandlePause();
						}

						this.StartCoroutine(Coroutines.MakeDelayRealtime(() =>
						{
										this.SetScreen(LoadingScreen);
										this.Options.IsActive.Value = false;
										this.CurrencyGroup.IsActive.Value = false;
										this.ArcadeBestScore.IsActive.Value = false;
										this.ArcadeScore.IsActive.Value = false;
								},
								() => { SceneManager.LoadScene(SceneIndex.MAIN_GAME_UI); }, 1f));
				}

				/// <summary>
				/// The flag makes a back press return to the pause screen.
				/// </summary>
				private void OpenSettings()
				{
						this._isSettingsOpened = true;
						this.SetScreen(SettingsScreen);
				}

				/// <summary>
				/// Flips only the bound flag and its On/Off label.
				/// </summary>
				public void ToggleMusic()
				{
						MusicEnabled.Value = !MusicEnabled.Value;
						this.MusicEnabledText.Value = this.MusicEnabled.Value ? "On" : "Off";
				}

				public void ToggleSound()
				{
						SoundEnabled.Value = !SoundEnabled.Value;
						this.SoundEnabledText.Value = this.SoundEnabled.Value ? "On" : "Off";
				}

				/// <summary>
				/// Moves to the next language, stores it with L18N.SetLang, and notifies the
				/// resource dictionary so localised text updates.
				/// </summary>
				public void SwitchLanguage()
				{
						L18N.Languages language = L18N.Next();
						string configuration = L18N.SetLang(language);
						ResourceDictionary.SetConfiguration(configuration);
						ResourceDictionary.NotifyObservers();
						Language.Value = L18N.Is(language);
				}

				/// <summary>
				/// Starts the no_ads purchase only when IAP is initialised and no receipt exists,
				/// then shows results either way while the purchase proceeds.
				/// </summary>
				public void AcceptOffer()
				{
						Integrations.IAPManager manager = Integrations.IAPManager.GetInstance();
						if (manager.Initialized)
						{
								UnityEngine.Purchasing.Product p = manager.StoreController.products.WithID("no_ads");
								if (p.hasReceipt == false)
								{
										manager.BuyProduct("no_ads");
								}
						}

						this.ShowResults();
						this.ArcadeScore.IsActive.Value = true;
				}

				public void DenyOffer()
				{
						this.ShowResults();
						this.ArcadeScore.IsActive.Value = true;
				}

				/// <summary>
				/// The flag makes a back press return to the character store, not to results.
				/// </summary>
				public void GoToCurrencyStore()
				{
						this.SetScreen(CurrencyScreen);
						this.IsPause.Value = true;
						this.ArcadeBestScore.IsActive.Value = false;
						this.ArcadeScore.IsActive.Value = false;
						this._isCurrencyStoreOpened = true;
				}

				/// <summary>
				/// Subscriptions last only while the view is enabled, paired with OnDisable.
				/// MarkLight animations are switched to unscaled time because timeScale is 0 while
				/// paused or loading.
				/// </summary>
				private void OnEnable()
				{
						ArcadeMode.OnPlayerDead += this.OnPlayerDead;
						ArcadeMode.OnScoreChanged += this.OnScoreChanged;
						MarkLight.Animation.ViewFieldAnimator.UseUnscaleDeltaTime = true;
				}

				private void OnDisable()
				{
						ArcadeMode.OnPlayerDead -= this.OnPlayerDead;
						ArcadeMode.OnScoreChanged -= this.OnScoreChanged;
						MarkLight.Animation.ViewFieldAnimator.UseUnscaleDeltaTime = false;
				}

				/// <summary>
				/// The view starts frozen on the Throttle screen; Throttle(0.5f) later unfreezes
				/// the game and shows the HUD.
				/// </summary>
				private void Start()
				{
						GPlayUtility.PostScore("CgkIjNSb3YAdEAIQEQ", ArcadeMode.GetBestScore());
						this.Options.IsActive.Value = false;
						this.HideIngameUiElements();
						this.SetScreen("Throttle");
						Time.timeScale = 0;
						this.StartCoroutine(this.Throttle(0.5f));

						this.ArcadeScore.Text.Value = "0";
						this.ArcadeBestScore.Text.Value = ArcadeMode.GetBestScore().ToString();

						this._musicManager = FindObjectOfType<MusicManager>();
						if (this._musicManager != null)
						{
								this._musicManager.PlayInGame();
						}
				}

				/// <summary>
				/// Escape (the Android back key) unwinds one layer. Its branches match ToPauseState
				/// exactly, so a change to one needs the same change in the other.
				/// </summary>
				void Update()
				{
                		if (Input.GetKeyDown(KeyCode.Escape))
                		{
								if (this._isSettingsOpened)
								{
										SetScreen(PauseScreen);
										this._isSettingsOpened = false;
								}
								else if (this._isCurrencyStoreOpened)
								{
										SetScreen(StoreScreen);
										this._isCurrencyStoreOpened = false;
										this._isCharacterStoreOpened = true;
								}
								else if (this._isCharacterStoreOpened)
								{
										SetScreen(Results);
										this._isCharacterStoreOpened = false;
										this.IsPause.Value = false;
										this.ArcadeBestScore.IsActive.Value = true;
										this.ArcadeScore.IsActive.Value = true;
								}
								else
								{
										this.HandlePause();
								}
						}
				}

				/// <summary>
				/// Waits in scaled time, so it does not finish while Time.timeScale is 0; frozen
				/// flows use MakeDelayRealtime instead.
				/// </summary>
				IEnumerator MakeDelay(Action action, float delay = 1)
				{
						yield return new WaitForSeconds(delay);
						action.Invoke();
				}

				/// <summary>
				/// Real-time wait used for every step that runs while the game is frozen.
				/// </summary>
				IEnumerator MakeDelayRealtime(Action action, float delay = 1)
				{
						yield return new WaitForSecondsRealtime(delay);
						action.Invoke();
				}

				IEnumerator Throttle(float seconds)
				{
						yield return new WaitForSecondsRealtime(seconds);
						Time.timeScale = 1;
						this.SetScreen(InGameScreen);
						this.Options.IsActive.Value = true;
						this.ShowIngameUiElements();
				}

				/// <summary>
				/// Runs a caller action and then switches to the in-game screen, without touching
				/// timeScale.
				/// </summary>
				IEnumerator Throttle(float seconds, Action action)
				{
						yield return new WaitForSecondsRealtime(seconds);
						action.Invoke();
						this.SetScreen(InGameScreen);
				}

				/// <summary>
				/// Respawns like RestartLevel, but at the point FindClosestLeftPointToPlayer
				/// returns. It keeps the level modules and the tries count, and hides the best
				/// score.
				/// </summary>
				private void RevivePlayer(ReviveType reviveType, Action callback)
				{
						this.Options.IsActive.Value = false;
						this.ArcadeBestScore.IsActive.Value = false;
						this.HideIngameUiElements();
						this.SetScreen(LoadingScreen);

						var player = FindObjectOfType<Assets.Scripts.Components.Player>();
						var prefabFactory = FindObjectOfType<PrefabFactory>();
						var playerName = player.name;

						Vector3 respawnPosition;

						if (reviveType == ReviveType.Money || reviveType == ReviveType.Ad)
						{
								respawnPosition = prefabFactory.FindClosestLeftPointToPlayer();
						}
						else
						{
								respawnPosition = GameObject.Find("MainSpawn").transform.position;
						}

						var camera = Camera.main.GetComponent<CameraFollow>();
						camera.Target = null;
						Destroy(player.gameObject);

						var newPlayer =
								Instantiate(prefabFactory.PlayerPrefab, respawnPosition, Quaternion.identity);
						newPlayer.name = playerName;
						newPlayer.SetActive(false);
						var playerController = newPlayer.GetComponent<Assets.Scripts.Components.Player>();
						playerController.EnableArcadeMode();

						var z = camera.transform.position.z;
						camera.transform.position = respawnPosition;
						camera.transform.position += Vector3.forward*z;
						camera.Target = playerController.transform;
						prefabFactory.Target = playerController.transform;
						newPlayer.SetActive(true);
						// Frozen for 0.5 s of loading; the callback runs only after timeScale is
						// back to 1.
						Time.timeScale = 0;

						this.IsPlayerLoose.Value = false;
						this._isPlayerLoose = false;

						this.StartCoroutine(this.MakeDelayRealtime(() =>
						{
								this.SetScreen(InGameScreen);
								this.ArcadeScore.Text.Value = "0";
								this.ArcadeBestScore.IsActive.Value = false;
								this.Options.IsActive.Value = true;
								this.ShowIngameUiElements();
								Time.timeScale = 1;
								callback.Invoke();
						}, 0.5f));
				}

				/// <summary>
				/// Toggles on _isGameOnPause, keeping IsPause, timeScale and the Pause/Unpause hub
				/// events in step. On resume it goes back to Results if the player has lost,
				/// otherwise to the game, and shows the best score again only after a loss.
				/// </summary>
				private void HandlePause()
				{
						if (!this._isGameOnPause)
						{
								this._isGameOnPause = true;
								this.IsPause.Value = true;
								if (this._isPlayerLoose)
								{
										this.ArcadeBestScore.IsActive.Value = false;
								}

								this.HideIngameUiElements();
								Time.timeScale = 0;
								NEvents.EventHub.Current.Publish(EventTypes.Pause);
								this.SetScreen(PauseScreen);
						}
						else
						{
								this._isGameOnPause = false;
								this.IsPause.Value = false;
								if (this._isPlayerLoose)
								{
										this.ArcadeBestScore.IsActive.Value = true;
								}

								this.ShowIngameUiElements();
								Time.timeScale = 1;
								this.SetScreen(this._isPlayerLoose ? Results : InGameScreen);
								NEvents.EventHub.Current.Publish(EventTypes.Unpause);
						}
				}

				/// <summary>
				/// Reads the score from the label text, so it relies on OnScoreChanged keeping that
				/// label current; text that doesn't parse skips the best-score update. Example: a
				/// best of 120 and a label of 150 saves 150.
				/// </summary>
				private void ShowResults()
				{
						string textValue = ArcadeScore.Text.Value;
						int score;
						bool isParsed = int.TryParse(textValue, out score);
						if (isParsed && (ArcadeMode.GetBestScore() < score))
						{
								ArcadeMode.SaveBestScore(score);
								this.ArcadeBestScore.Text.Value = ArcadeMode.GetBestScore().ToString();
						}

						this.SetScreen(Results);
						this.IsPlayerLoose.Value = true;
						this._isPlayerLoose = true;

						Debug.Log("Tries: " + this._tries);

						// The ad button is enabled only while ads are available and _tries <
						// MaxTries. First death: _tries 0, enabled. Second: 1, enabled. Third: 2,
						// disabled.
						if (Advertisement.isInitialized || Advertisement.IsReady())
						{
								if (this._tries >= MaxTries)
								{
										this.ReviveByAdButton.SetState("Disabled");
										this.ReviveByAdButton.IsDisabled.Value = true;
								}
								else
								{
										this.ReviveByAdButton.SetState("Default");
										this.ReviveByAdButton.IsDisabled.Value = false;
								}
						}
						else
						{
								this.ReviveByAdButton.SetState("Disabled");
								this.ReviveByAdButton.IsDisabled.Value = true;
						}

						// The coin button also needs the balance to cover ArcadeMode.ReviveCost.
						bool canAfford =
								Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).CanAfford(ArcadeMode.ReviveCost);

						if (this._tries < MaxTries && canAfford)
						{
								this.ReviveByCoinButton.SetState("Default");
								this.ReviveByCoinButton.IsDisabled.Value = false;
						}
						else
						{
								this.ReviveByCoinButton.SetState("Disabled");
								this.ReviveByCoinButton.IsDisabled.Value = true;
						}

						// Incremented after both checks, so the next results screen sees this one
						// counted.
						this._tries++;
				}

				private void ShowMenu()
				{
				}

				/// <summary>
				/// Calls Advertisement.Show directly; a result outside the three known values
				/// throws from the callback.
				/// </summary>
				private void ShowReviveAd()
				{
						if (Advertisement.IsReady(AdReviveId))
						{
								ShowOptions options = new ShowOptions
								{
										resultCallback = result =>
										{
												switch (result)
												{
														case ShowResult.Failed:
																break;
														case ShowResult.Skipped:
																break;
														case ShowResult.Finished:
																this.RevivePlayer();
																break;
														default:
																throw new ArgumentOutOfRangeException("result", result, null);
												}
										}
								};

								Advertisement.Show(AdReviveId, options);
						}
						else
						{
								Debug.LogWarning("Advertisement is not ready");
						}
				}

				/// <summary>
				/// Withdraws the view's own ReviveCost rather than ArcadeMode.ReviveCost.
				/// </summary>
				private void BuyReviveForCoins()
				{
						Data.CurrencyWallet wallet = Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft);
						bool success = wallet.TryWithdraw(ReviveCost);
						if (success)
						{
								this.RevivePlayer();
						}
				}

				private void RevivePlayer()
				{
				}

				private void HideIngameUiElements()
				{
						CurrencyGroup.IsActive.Value = false;
						this.ArcadeScore.IsActive.Value = false;
				}

				private void ShowIngameUiElements()
				{
						CurrencyGroup.IsActive.Value = true;
						this.ArcadeScore.IsActive.Value = true;
				}

				/// <summary>
				/// Screen changes go through here so _currentScreen matches the switcher when the
				/// transition handlers read it.
				/// </summary>
				private void SetScreen(string id, bool animate = true)
				{
						this._currentScreen = id;
						this.ScreenSwitcher.SwitchTo(id, animate);
				}

				#region ArcadeMode EventHandlers

				/// <summary>
				/// With ads enabled, AdvertisementHelper chooses the ads screen, the ad-removal
				/// offer or plain results. The ads screen's transition handler, and AcceptOffer or
				/// DenyOffer, each end in Results.
				/// </summary>
				private void OnPlayerDead()
				{
						if (Integrations.AdvertisementHelper.Enabled())
						{
								var type = Integrations.AdvertisementHelper.ResolveTypeOfAd();

								switch (type)
								{
										case Integrations.AdvertisementHelper.ShowType.Ad:
												this.SetScreen(AdsScreen);

												break;
										case Integrations.AdvertisementHelper.ShowType.Offer:
												this.SetScreen(AdRemoveOffer);
												break;
										case Integrations.AdvertisementHelper.ShowType.None:
												this.ShowResults();
												break;
										default:
												throw new ArgumentOutOfRangeException();
								}
						}
						else
						{
								this.ShowResults();
						}
				}

				private void OnScoreChanged(int score)
				{
						ArcadeScore.Text.Value = score.ToString();
				}

				private void OnCharcterSelected()
				{
						this.ToPauseState();
				}

				/// <summary>
				/// Back action for UI buttons, with the same branches as the Escape handling in
				/// Update.
				/// </summary>
				public void ToPauseState()
				{
						if (this._isSettingsOpened)
						{
								SetScreen(PauseScreen);
								this._isSettingsOpened = false;
						}
						else if (this._isCurrencyStoreOpened)
						{
								SetScreen(StoreScreen);
								this._isCurrencyStoreOpened = false;
								this._isCharacterStoreOpened = true;
						}
						else if (this._isCharacterStoreOpened)
						{
								SetScreen(Results);
								this._isCharacterStoreOpened = false;
								this.IsPause.Value = false;
								this.ArcadeBestScore.IsActive.Value = true;
								this.ArcadeScore.IsActive.Value = true;
						}
						else
						{
								this.HandlePause();
						}
				}

				#endregion

				#region Switcher Transition Handlers

				/// <summary>
				/// Hides the HUD as the ads screen or the ad-removal offer slides in.
				/// </summary>
				public void OnSlideInTransitionStarted()
				{
						if (_currentScreen.Equals(AdsScreen, StringComparison.Ordinal))
						{
								Options.IsActive.Value = false;
								CurrencyGroup.IsActive.Value = false;
								this.ArcadeBestScore.IsActive.Value = false;
								this.ArcadeScore.IsActive.Value = false;
						}

						if (_currentScreen.Equals(AdRemoveOffer, StringComparison.Ordinal))
						{
								Options.IsActive.Value = false;
								CurrencyGroup.IsActive.Value = false;
								this.ArcadeBestScore.IsActive.Value = false;
								this.ArcadeScore.IsActive.Value = false;
						}
				}

				/// <summary>
				/// After the ads screen arrives it waits 1.2 s in real time, shows the ad, and 1.2
				/// s after any result shows the results (best score, revive offers) and restores
				/// the HUD; the result value is ignored.
				/// </summary>
				public void OnSlideInTransitionComplete()
				{
						if (_currentScreen.Equals(AdsScreen, StringComparison.Ordinal))
						{
								Debug.Log("Ads screen slide in complete");

								this.StartCoroutine(this.MakeDelayRealtime(() =>
								{
										Integrations.AdvertisementHelper.ShowAdvertisement(result =>
										{
												this.StartCoroutine(this.MakeDelayRealtime(() =>
												{
														this.ShowResults();
														this.Options.IsActive.Value = true;
														this.CurrencyGroup.IsActive.Value = true;
														this.ArcadeBestScore.IsActive.Value = true;
														this.ArcadeScore.IsActive.Value = true;
												}, 1.2f));
										});
								}, 1.2f));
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

				#endregion
				/// <summary>
				/// Price buttons and coin-amount labels for the three currency packs, filled in by
				/// GetManager.
				/// </summary>
				public LongPlate ItemPurchase0;
				public LongPlate ItemPurchase1;
				public LongPlate ItemPurchase2;
				public Label ItemPurchaseLabel0;
				public Label ItemPurchaseLabel1;
				public Label ItemPurchaseLabel2;

				private Integrations.IAPManager _iapManager;

				/// <summary>
				/// Relies on Initialize having set _iapManager.
				/// </summary>
				public void BuyProduct0()
				{
						Debug.Log("Product 0");
						this._iapManager.BuyProduct("lw_offer_one");
				}

				public void BuyProduct1()
				{
						Debug.Log("Product 1");
						this._iapManager.BuyProduct("lw_offer_two");
				}

				public void BuyProduct2()
				{
						Debug.Log("Product 2");
						this._iapManager.BuyProduct("lw_offer_three");
				}

				/// <summary>
				/// Runs once IAP reports init. It stores ad-free status in PlayerPrefs as 1 or -1,
				/// then writes fixed coin amounts and each pack's localised price and currency code
				/// into the labels.
				/// </summary>
				void GetManager()
				{
						UnityEngine.Purchasing.Product starter = this._iapManager.StoreController.products.WithID("lw_offer_one");
						UnityEngine.Purchasing.Product major = this._iapManager.StoreController.products.WithID("lw_offer_two");
						UnityEngine.Purchasing.Product super = this._iapManager.StoreController.products.WithID("lw_offer_three");
						UnityEngine.Purchasing.Product ads = this._iapManager.StoreController.products.WithID("no_ads");

						if (ads != null && ads.hasReceipt)
						{
								PlayerPrefs.SetInt("AdsFree", 1);
						}
						else
						{
								PlayerPrefs.SetInt("AdsFree", -1);
						}

						Debug.Log(starter.metadata.isoCurrencyCode);
						Debug.Log(starter.metadata.localizedDescription);
						Debug.Log(starter.metadata.localizedPrice);
						Debug.Log(starter.metadata.localizedPriceString);
						Debug.Log(starter.metadata.localizedTitle);

						this.ItemPurchaseLabel0.Text.Value = Integrations.IAPManager.OfferN1Value.ToString();
						this.ItemPurchaseLabel1.Text.Value = Integrations.IAPManager.OfferN2Value.ToString();
						this.ItemPurchaseLabel2.Text.Value = Integrations.IAPManager.OfferN3Value.ToString();

						ItemPurchase0.Text.Value = starter.metadata.localizedPrice + " " +
						                          starter.metadata.isoCurrencyCode;
						ItemPurchase1.Text.Value = major.metadata.localizedPrice + " " +
						                          major.metadata.isoCurrencyCode;
						ItemPurchase2.Text.Value = super.metadata.localizedPrice + " " +
						                          super.metadata.isoCurrencyCode;
				}

				/// <summary>
				/// RevivePlayer places both values at FindClosestLeftPointToPlayer.
				/// </summary>
				public enum ReviveType
				{
						Money,
						Ad
				}
		}
}
