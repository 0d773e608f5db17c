/*
 * Drives which story-mode screen is visible and prepares the shared UI around it. SetScreen
 * records the id in History unless told not to, stores it as the current id, switches the view,
 * then runs every registered preparation action. Each action compares the stored id with its own
 * screen and shows or hides buttons, currency groups and arrows, or sets the pause flag. The four
 * level-selection pages also turn swipe input on, which routes swipes back into SetScreen through
 * the next and previous page lookups. Music changes last, and only for the in-game, store and
 * currency screens.
 */
using System;
using System.Collections.Generic;
using Mem;
using UnityEngine;

namespace Components.UI.Views
{
    public class StoryModeScreenManager: ScreenStateHelper<StoryGameView>
    {
        private const string Throttle = "Throttle"; // name of the 'throttle' screen
        private const string GameController = "GameController"; // name of the in game screen

        /// <summary>
        /// Ids of the four level-selection pages, in the order that GetNextScreen and GetPrevScreen
        /// step through them.
        /// </summary>
        private const string First = "First";
        private const string Second = "Second";
        private const string Third = "Third";
        private const string Fourth = "Fourth";
        private const string Last = "Fourth";

        private const string LoadingScreen = "LoadingScreen";
        private const string StoreScreenView = "StoreScreenView";
        private const string CurrencyScreen = "CurrencyScreen";
        private const string PauseScreen = "PauseScreen";
        private const string SettingsScreen = "SettingsScreen";
        private const string ResultScreen = "ResultState";
        private const string AdvertisementScreen = "AdvertisementScreen";
        private const string OfferScreen = "OfferScreen";
        private const string ArcadeUnlockNotificationScreen = "ArcadeUnlockNotificationScreen";

        private MusicManager _musicManager;
        /// <summary>
        /// Starts empty, so until the first SetScreen no preparation action matches and the page
        /// lookups return an empty id.
        /// </summary>
        private string _currentScreenId = String.Empty;
        public string CurrentScreenId
        {
            get { return _currentScreenId; }
        }

        /// <summary>
        /// Preparation actions are registered before any SetScreen can run; a null music manager is
        /// allowed and only skips the music changes.
        /// </summary>
        public StoryModeScreenManager(StoryGameView view, FixedHistory<string> history,MusicManager musicManager)
            : base(view, history)
        {
            AddScreenBehaviors();
            _musicManager = musicManager;
        }

        /// <summary>
        /// An empty or null id is logged and ignored without touching history or the view. The id
        /// must be stored before PrepareScreen, because every preparation action reads
        /// _currentScreenId rather than taking the id as an argument. Pass disabledHistory when the
        /// switch itself comes from History, as Back does, so the step is not recorded again.
        /// </summary>
        public override void SetScreen(string id, bool animate = true, bool disabledHistory = false)
        {
            if (String.IsNullOrEmpty(id))
            {
                Debug.LogWarning("id of screen is empty");
                return;
            }
            if (!disabledHistory)
            {
                History.Save(id);
            }
            _currentScreenId = id;
            View.Screens.SwitchTo(id, animate);
            PrepareScreen();

            if (_musicManager == null)
            {
                return;
            }
            // Music is only changed for these three screens; every other switch keeps whatever is
            // playing.
            if (id.Equals(GameController))
            {
                _musicManager.PlayInGame();
            }
            if (id.Equals(CurrencyScreen) || id.Equals(StoreScreenView))
            {
                _musicManager.PlayLounge();
            }
        }
        /// <summary>
        /// Each level page is registered with the same action, so that action runs once per level
        /// key on every switch; its steps give the same result when repeated.
        /// </summary>
        private void AddScreenBehaviors()
        {
            AddScreenBehavior(First, PrepareGameLevelsScreen);
            AddScreenBehavior(Second, PrepareGameLevelsScreen);
            AddScreenBehavior(Third, PrepareGameLevelsScreen);
            AddScreenBehavior(Fourth, PrepareGameLevelsScreen);
            AddScreenBehavior(Throttle, PrepareThrottleScreen);
            AddScreenBehavior(LoadingScreen, PrepareLoadingscreen);
            AddScreenBehavior(PauseScreen, PreparePauseScreen);
            AddScreenBehavior(StoreScreenView, PrepareStoreScreen);
            AddScreenBehavior(CurrencyScreen, PrepareCurrencyScreen);
            AddScreenBehavior(GameController, PrepareGameControllerScreen);
            AddScreenBehavior(SettingsScreen, PrepareSettings);
            AddScreenBehavior(ResultScreen, PrepareResultScreen);
            AddScreenBehavior(AdvertisementScreen, PrepareAdvertisementScreen);
            AddScreenBehavior(OfferScreen, PrepareOfferScreen);
            AddScreenBehavior(ArcadeUnlockNotificationScreen,PrepareArcadeOffering);
        }

        private void PrepareOfferScreen()
        {
            if (_currentScreenId.Equals(OfferScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.Options, View.CurrencyGroupInGame);
            }
        }

        private void PrepareAdvertisementScreen()
        {
            if (_currentScreenId.Equals(AdvertisementScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.Options, View.CurrencyGroupInGame);
            }
        }

        /// <summary>
        /// Runs every registered action on each switch, not just the one for the new id; the
        /// actions themselves filter on _currentScreenId.
        /// </summary>
        private void PrepareScreen()
        {
            foreach (KeyValuePair<string,Action> pair in ScreenBehaviours)
            {
                pair.Value();
            }
        }

        /// <summary>
        /// Unlike the other actions, this one also acts when its screen is not current: on any
        /// other screen it hides both arrows and turns swipe off. Example: on Second both arrows
        /// show, on First the left arrow hides, and on Fourth the right arrow hides.
        /// </summary>
        private void PrepareGameLevelsScreen()
        {
            if (IsGameLevelsView())
            {
                // The arcade button is only shown when ArcadeIsReady returns true; otherwise it
                // keeps whatever state an earlier screen left it in.
                ShowElement(View.ArcadeButton,()=>View.ArcadeIsReady());
                ShowElements(View.ButtonsGroup, View.CurrencyGroup);
                HideElements(View.BackButton, View.Options, View.CurrencyGroupInGame);
                if (_currentScreenId.Equals(First,StringComparison.OrdinalIgnoreCase))
                {
                    HideElement(View.LeftArrow);
                }
                else
                {
                    ShowElement(View.LeftArrow);
                }
                if (_currentScreenId.Equals(Fourth, StringComparison.OrdinalIgnoreCase))
                {
                    HideElement(View.RightArrow);
                }
                else
                {
                    ShowElement(View.RightArrow);
                }
                EnableSwipe();
            }
            else
            {
                HideElement(View.LeftArrow);
                HideElement(View.RightArrow);
                DisableSwipe();
            }
        }

        private void PrepareThrottleScreen()
        {
            if (_currentScreenId.Equals(Throttle, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.Options, View.BackButton, View.CurrencyGroup, View.CurrencyGroupInGame, View.ButtonsGroup,View.ArcadeButton);
            }
        }

        private void PrepareLoadingscreen()
        {
            if (_currentScreenId.Equals(LoadingScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.BackButton, View.CurrencyGroup, View.Options, View.CurrencyGroupInGame);
            }
        }
        private void PrepareArcadeOffering()
        {
            if (_currentScreenId.Equals(ArcadeUnlockNotificationScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.Options, View.CurrencyGroupInGame);
            }
        }

        private void PrepareGameControllerScreen()
        {
            // Entering gameplay clears the pause flag that the pause screen sets.
            if (_currentScreenId.Equals(GameController, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.BackButton, View.CurrencyGroup);
                ShowElements(View.CurrencyGroupInGame, View.Options);
                View.IsPause.Value = false;
            }
        }

        private void PrepareStoreScreen()
        {
            if (_currentScreenId.Equals(StoreScreenView, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.ArcadeButton, View.ButtonsGroup);
                ShowElements(View.BackButton);
            }
        }

        private void PrepareCurrencyScreen()
        {
            if (_currentScreenId.Equals(CurrencyScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElements(View.ArcadeButton, View.ButtonsGroup);
                ShowElements(View.BackButton);
            }
        }

        private void PreparePauseScreen()
        {
            if (_currentScreenId.Equals(PauseScreen, StringComparison.OrdinalIgnoreCase))
            {
                HideElement(View.CurrencyGroupInGame);
                View.IsPause.Value = true;
            }
        }

        private void PrepareSettings()
        {
            if (_currentScreenId.Equals(SettingsScreen, StringComparison.OrdinalIgnoreCase))
            {
            }
        }

        private void PrepareResultScreen()
        {

        }

        /// <summary>
        /// The IsActive check keeps OnSwiped subscribed at most once, since this is reached on
        /// every switch between level pages.
        /// </summary>
        private void EnableSwipe()
        {
            if (!View.SwipeModule.IsActive.Value)
            {
                View.SwipeModule.IsActive.Value = true;
                View.SwipeModule.Swiped += OnSwiped;
            }
        }

        /// <summary>
        /// Unsubscribes only if swipe was active, matching the single subscription made in
        /// EnableSwipe.
        /// </summary>
        private void DisableSwipe()
        {
            if (View.SwipeModule.IsActive.Value)
            {
                View.SwipeModule.IsActive.Value = false;
                View.SwipeModule.Swiped -= OnSwiped;
            }
        }

        #region Utility Mehtods


        /// <summary>
        /// Null views are skipped, so elements that are not assigned can be passed in without
        /// checks.
        /// </summary>
        private void ShowElement(MarkLight.View view)
        {
            if (view != null)
            {
                view.IsActive.Value = true;
            }
        }

        private void HideElement(MarkLight.View view)
        {
            if (view != null)
            {
                view.IsActive.Value = false;
            }
        }

        /// <summary>
        /// A null or false condition leaves the view untouched rather than hiding it.
        /// </summary>
        private void ShowElement(MarkLight.View view, Func<bool> extraCodition)
        {
            if (extraCodition != null && extraCodition())
            {
                ShowElement(view);
            }
        }

        private void HideElement(MarkLight.View view, Func<bool> extraCodition)
        {
            if (extraCodition != null && extraCodition())
            {
                HideElement(view);
            }
        }

        private void HideElements(params MarkLight.View[] views)
        {
            foreach (MarkLight.View virtualView in views)
            {
                HideElement(virtualView);
            }
        }

        private void ShowElements(params MarkLight.View[] views)
        {
            foreach (MarkLight.View virtualView in views)
            {
                ShowElement(virtualView);
            }
        }

        /// <summary>
        /// Case-insensitive, like the preparation actions, whereas the page lookups and the music
        /// checks compare exactly.
        /// </summary>
        private bool IsGameLevelsView()
        {
            return _currentScreenId.Equals(First, StringComparison.OrdinalIgnoreCase)
                || _currentScreenId.Equals(Second, StringComparison.OrdinalIgnoreCase)
                || _currentScreenId.Equals(Third, StringComparison.OrdinalIgnoreCase)
                || _currentScreenId.Equals(Fourth, StringComparison.OrdinalIgnoreCase);
        }
        #endregion


        #region Swipe Behaviour

        /// <summary>
        /// A right swipe goes back a page and a left swipe goes forward. Both lookups stay put at
        /// the ends, so a left swipe on Fourth sets Fourth again.
        /// </summary>
        private void OnSwiped(Swiper.SwipeEventType swipeEventType)
        {
            if (swipeEventType == Swiper.SwipeEventType.Right)
            {
                SetScreen(GetPrevScreen());
            }
            if (swipeEventType == Swiper.SwipeEventType.Left)
            {
                SetScreen(GetNextScreen());
            }
        }

        /// <summary>
        /// Steps one page forward using an exact, case-sensitive match. Fourth maps to itself, and
        /// any id that is not a level page gives an empty string, which SetScreen rejects with a
        /// warning. Example: Second gives Third.
        /// </summary>
        public string GetNextScreen()
        {
            if (_currentScreenId.Equals(First))
            {
                return Second;
            }
            if (_currentScreenId.Equals(Second))
            {
                return Third;
            }
            if (_currentScreenId.Equals(Third))
            {
                return Fourth;
            }
            if (_currentScreenId.Equals(Fourth))
            {
                return Fourth;
            }
            return String.Empty;
        }

        /// <summary>
        /// Mirror of GetNextScreen: First maps to itself, Third gives Second, and a non-level id
        /// gives an empty string.
        /// </summary>
        public string GetPrevScreen()
        {
            if (_currentScreenId.Equals(First))
            {
                return First;
            }
            if (_currentScreenId.Equals(Second))
            {
                return First;
            }
            if (_currentScreenId.Equals(Third))
            {
                return Second;
            }
            if (_currentScreenId.Equals(Fourth))
            {
                return Third;
            }
            return String.Empty;
        }
        #endregion


        /// <summary>
        /// Restores the previous entry in History, then shows the screen History reports as current
        /// with history saving disabled, so going back does not push that screen again.
        /// </summary>
        public void Back()
        {
            History.Restore();
            SetScreen(History.Current, true,true);
        }
    }
}
