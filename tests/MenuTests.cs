// The example's scenes 3 (the older main menu) and 4 and up (the older
// level scenes): location pages, level lists and the way into a level; the shops and the arcade;
// the in-level menu, the end of a level with its ad, a mid-level ad; the enemy spawner and the hint.
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Components;
using Components;
using Components.Helpers;
using Components.Scenes;
using Data;
using MarkLight;
using NEvents;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Drives scenes 3 and 4 through Game with click, key, swipe and run commands. It then reads
    /// the MainViewSwitcher page, counts of views with a given id, the active build index,
    /// PlayerPrefs and the wallet. Ads are steered through prefs: in these tests RateCounter 4 or 8
    /// makes an ad due and 1 does not. ApproveNextPurchaseForTest and NoAdReadyNextForTest make the
    /// next purchase succeed or the next ad fail to load. Some tests publish straight to
    /// EventHub.Current instead of clicking, and the last two read the spawner's private progress
    /// or compute SpawnIntensity directly.
    /// </summary>
    public class MenuTests
    {
        /// <summary>Input that takes a player through the first level of the first location, hint included.</summary>
        private static readonly string[] PlayFirstLevel = ("run 2;pointer Hint(Clone) click;run 1;key D;run 1;key D;run 1.1;key D;run 1.5;key A;"
            + "run 1.3;key D;run 1.5;key S;run 0.1;key S;run 0.1;key S;run 0.3;key D;run 0.3;key D;run 0.7;key D;run 0.9;key A;"
            + "run 2.5;key D;run 1;key A;run 0.3;key A;run 2.5").Split(';');

        private static string Page()
        {
            // Both the older menu and the level scenes use this switcher, so the same helper
            // serves every test here.
            return ViewPresenter.Switchers().First(s => s.Id == "MainViewSwitcher").ActiveView.Id;
        }

        private static int Count(string id)
        {
            int n = 0;
            // FindView takes an index among views sharing an id, and counting stops at the first
            // index with none, so matches are assumed to be numbered from 0 without gaps.
            while (ViewPresenter.FindView(id, n) != null)
            {
                n++;
            }
            return n;
        }

        private static int Scene()
        {
            // As the tests use them, 1 is the story map, 2 the arcade, 3 the older menu, and 4 and
            // up are the levels.
            return SceneManager.GetActiveScene().buildIndex;
        }

        [Fact]
        public void MenuPagesFollowArrowsAndSwipesAndALevelClickLoadsItsSceneThroughTheStore()
        {
            var game = new Game(3);
            // Two seconds of run let the menu build its pages before they are read.
            game.Do("run 2");
            Assert.Equal("First", Page());
            Assert.Equal(8, Count("LevelListButton"));
            Assert.Equal(0, Count("LeftArrow"));

            game.Do("click RightArrow");
            Assert.Equal("Second", Page());
            Assert.Equal(8, Count("LevelListButton"));
            // The middle page shows one arrow of each kind, and the Third page none to the right,
            // so there are three pages.
            Assert.Equal(2, Count("LeftArrow") + Count("RightArrow"));
            game.Do("swipe left");
            Assert.Equal("Third", Page());
            Assert.Equal(8, Count("LevelListButton"));
            Assert.Equal(0, Count("RightArrow"));
            // Three right swipes from Third pass Second and reach First; the last one finds no
            // earlier page and is ignored.
            game.Do("swipe right", "swipe right", "swipe right");
            Assert.Equal("First", Page());

            // A level button leads to the hero shop first; only SelectHero, followed by a short
            // run, logs the chosen level and loads its scene.
            game.Do("swipe left", "swipe left", "click LevelListButton 2");
            Assert.Equal("Shop", Page());
            var log = game.Do("click SelectHero", "run 0.1");
            Assert.Contains("Level Level 18 was selected", log);
            Assert.Equal(21, Scene());
        }

        [Fact]
        public void MenuShopsDeclineWithoutCoinsDepositApprovedPacksAndArcadeLoads()
        {
            var game = new Game(3);
            game.Do("run 2", "click ShopButton");
            Assert.Equal("Shop", Page());
            game.Do("click BuyHero");
            Assert.Equal("CoinShop", Page());

            game.Do("click ItemPurchase1");
            Assert.Equal(0, CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance);
            // Unapproved, the purchase is declined and the balance stays at 0; the approved one
            // deposits 1500 coins.
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            game.Do("click ItemPurchase1");
            Assert.Equal(1500, CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance);

            game.Do("click BackButton");
            Assert.Equal("First", Page());
            game.Do("click ArcadeButton", "run 0.1");
            Assert.Equal(2, Scene());
        }

        [Fact]
        public void LevelMenuPausesByButtonAndEscapeOpensSettingsRestartsWipesAndGoesToMap()
        {
            var game = new Game(4);
            // A level scene opens on the Throttle page with time stopped, and after one more
            // second of run it is on InGame.
            game.Do("run 1");
            Assert.Equal("Throttle", Page());
            Assert.Equal(0f, Time.timeScale);
            game.Do("run 1");
            Assert.Equal("InGame", Page());

            game.Do("key Escape");
            Assert.Equal("PauseState", Page());
            Assert.Equal(0f, Time.timeScale);
            // Pausing sets the time scale to 0 and also stops the player.
            Assert.True(Player.Instance.IsStopped);
            game.Do("click SettingsButton", "click SettingsBackButton");
            Assert.Equal("PauseState", Page());
            game.Do("click ResumeButton");
            Assert.Equal("InGame", Page());
            Assert.Equal(1f, Time.timeScale);
            // Escape toggles: the first press pauses and the second, after a short run, resumes.
            game.Do("run 0.1", "key Escape", "run 0.1", "key Escape");
            Assert.Equal("InGame", Page());

            // A restart counts toward the ad rate, taking RateCounter from unset to 1, and the
            // scene reloads at its Throttle page.
            game.Do("click PauseButton", "click RestartButton", "run 0.1");
            Assert.Equal(1, PlayerPrefs.GetInt("RateCounter", 0));
            Assert.Equal(4, Scene());
            Assert.Equal("Throttle", Page());

            // Wiping data deletes the RateCounter key rather than zeroing it.
            game.Do("run 2", "click PauseButton", "click WipeDataButton");
            Assert.False(PlayerPrefs.HasKey("RateCounter"));
            game.Do("click MapButton", "run 0.1");
            Assert.Equal(1, Scene());
        }

        [Fact]
        public void LevelEndShowsTheAdThenResultsReportsScoresAndNextLevelUnlocksTheFollowingOne()
        {
            // Started at the menu, not through scene 0.
            var game = new Game(3);
            // The first level button, followed by SelectHero, loads scene 4.
            game.Do("run 2", "click LevelListButton", "click SelectHero", "run 0.1");
            Assert.Equal(4, Scene());
            // Set after the load: with RateCounter 4 the level's end shows the video, and the
            // counter ends at 5.
            PlayerPrefs.SetInt("AdsFree", -1);
            PlayerPrefs.SetInt("RateCounter", 4);

            // The scripted play reaches the level's end, which reports an achievement increment
            // and a score, both 3 for this input.
            var log = game.Do(PlayFirstLevel);
            Assert.Contains("[Ads] showing placement video", log);
            Assert.Contains("ACHIEVEMENT_TREES_1 incremented by 3", log);
            Assert.Contains("score 3 reported", log);
            Assert.Equal("ResultState", Page());
            Assert.Equal(5, PlayerPrefs.GetInt("RateCounter"));

            // After NextLevelButton, scene 5 is active and the saved data shows level 1 of
            // location 0 unlocked while level 2 stays locked.
            game.Do("click NextLevelButton", "run 0.1");
            Assert.Equal(5, Scene());
            Assert.False(new LevelHelper().LoadSavedData().Locations[0].Levels[1].Locked);
            Assert.True(new LevelHelper().LoadSavedData().Locations[0].Levels[2].Locked);

            // An ad due at its end but none loaded: the results all the same.
            game.Do("run 2");
            PlayerPrefs.SetInt("RateCounter", 8);
            // Publishing EndLevel directly ends the level. With RateCounter 8 the ad page opens,
            // and because the next ad fails to load the results still follow within 1.1 s.
            EventHub.Current.Publish(EventTypes.EndLevel);
            Assert.Equal("AdsState", Page());
            Advertisement.NoAdReadyNextForTest();
            game.Do("run 1.1");
            Assert.Equal("ResultState", Page());
        }

        [Fact]
        public void AdRequestedMidLevelRunsItsContinuationAfterTheAdOrTheDeniedOffer()
        {
            var game = new Game(4);
            game.Do("run 2");
            // Counts how many times the published continuation has run.
            int continued = 0;
            // No ad due: it runs at once.
            PlayerPrefs.SetInt("RateCounter", 1);
            // With RateCounter 1 no ad is due, so the continuation runs inside Publish and the
            // page stays InGame.
            EventHub.Current.Publish<Action>(EventTypes.ShowAdvertisement, () => continued++);
            Assert.Equal(1, continued);
            Assert.Equal("InGame", Page());

            PlayerPrefs.SetInt("RateCounter", 4);
            // With RateCounter 4 the ad page opens, and the continuation waits for the ad, which
            // ends during the 1.1 s run.
            EventHub.Current.Publish<Action>(EventTypes.ShowAdvertisement, () => continued++);
            Assert.Equal("AdsState", Page());
            game.Do("run 1.1");
            Assert.Equal(2, continued);

            // With prefs left as they are, the next request goes to the no-ads offer instead, and
            // denying it runs the continuation.
            EventHub.Current.Publish<Action>(EventTypes.ShowAdvertisement, () => continued++);
            Assert.Equal("AddOffer", Page());
            game.Do("click DenyOffer");
            Assert.Equal(3, continued);

            // An ad due but none loaded: it runs all the same.
            PlayerPrefs.SetInt("RateCounter", 8);
            // As at the level's end, an ad that cannot load still lets the continuation run.
            EventHub.Current.Publish<Action>(EventTypes.ShowAdvertisement, () => continued++);
            Advertisement.NoAdReadyNextForTest();
            game.Do("run 1.1");
            Assert.Equal(4, continued);
        }

        [Fact]
        public void HintStopsThePlayerUntilClickedWhileTheSpawnerSendsPooledBirdsAcrossAndTakesThemBack()
        {
            var game = new Game(4);
            // By 2.5 s the hint has appeared and stopped the player.
            game.Do("run 2.5");
            Assert.True(Player.Instance.IsStopped);
            var log = game.Do("run 20");
            // Splitting on " Spawn" gives one more piece than there are occurrences. Twenty
            // seconds must bring at least eight spawns while the player waits at 7.5.
            Assert.True(log.Split(" Spawn").Length - 1 >= 8);
            Assert.Equal(7.5f, Player.Instance.transform.position.x, 1);

            // Clicking the hint frees the player, who passes x = 9 within half a second.
            game.Do("pointer Hint(Clone) click", "run 0.5");
            Assert.False(Player.Instance.IsStopped);
            Assert.True(Player.Instance.transform.position.x > 9f);

            // Progress counts from the start marker, wherever it stands: halfway to the end is a half.
            var end = Object.FindObjectOfType<EndLevel>().transform.position.x;
            var x = Player.Instance.transform.position.x;
            // A start marker at 2x - end puts the player exactly halfway: with x = 10 and end = 50
            // the marker is at -30, 40 from the player and 80 from the end, so progress is 0.5.
            Object.FindObjectOfType<SceneContent>().PlayerPosition.position = new Vector3(2f * x - end, 1f, 0f);
            game.Do("run 0.02");
            // The field is private, so it is read by reflection after a short run has let the
            // spawner update.
            var progress = (float)typeof(Spawner).GetField("_distanceLeft", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<Spawner>());
            Assert.Equal(0.5f, progress, 1);
        }

        [Fact]
        public void SpawnIntervalShrinksFromItsUpperToItsLowerLimitAsProgressGrows()
        {
            // Limit.x is the shortest interval and Limit.y the longest: progress -1 gives 3, 0.5
            // gives the midpoint 2, and 2 gives 1, so values outside 0..1 give the limits.
            var intensity = new SpawnIntensity { Limit = new Vector2(1f, 3f) };
            Assert.Equal(3f, intensity.GetTime(-1f));
            Assert.Equal(2f, intensity.GetTime(0.5f));
            Assert.Equal(1f, intensity.GetTime(2f));
        }
    }
}
