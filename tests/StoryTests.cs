// The example's scene 1: the story map, buying levels, playing, finishing and
// dying in a level, pause and settings, the character store and the coin shop.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Components;
using Components.Helpers;
using Components.UI.Views;
using Data;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays scene 1 through scripted input lists: the map, buying levels, playing, restarting,
    /// finishing, dying, ads and offers, pause and settings, and the coin shop. ToTheSaw,
    /// ToTheHeartTree and ToTheEnd are consecutive slices of one run through level 1. They must be
    /// played in that order, because each one starts where the one before ended; tests take
    /// prefixes of them or join them. Small helpers look up the story view, the active screen id,
    /// the hero and the soft wallet in the live scene. MapWithOpenLevels saves level metas and
    /// reloads the map, so a test can start with chosen levels unlocked.
    /// </summary>
    public class StoryTests
    {
        // Level 1 with the first hero, through the hint, a tree, the crate, a bear, the skunk (hit,
        // then jumped) and the hive tree to just past the saw's trigger; from there past the saw
        // and the sticky enemy (knocked off by the taps that also open the fence and cut the
        // bridge) to the heart tree; then over it, the pad, the lift and the last tree (jumped,
        // left standing), up the wall to the end.
        private static readonly string[] ToTheSaw =
        {
            "run 1", "click LevelButton 1", "click SelectHero", "run 2.5", "pointer Hint(Clone) click", "run 1",
            "click RightClickableArea", "run 0.6", "click RightClickableArea", "run 1.3", "click RightClickableArea", "run 1.5",
            "click RightClickableArea", "run 0.3", "click LeftClickableArea", "run 3.5", "click RightClickableArea", "run 0.5"
        };
        /// <summary>
        /// Its first "run 1" is the extra second that the saw tests run right after ToTheSaw, which
        /// is why callers that already ran it skip it.
        /// </summary>
        private static readonly string[] ToTheHeartTree =
        {
            "run 1", "run 1", "click RightClickableArea", "run 0.4", "click RightClickableArea", "run 0.4", "click RightClickableArea", "run 1.4"
        };
        /// <summary>
        /// This list starts where ToTheHeartTree ends; played on its own, it would start from the
        /// wrong spot.
        /// </summary>
        private static readonly string[] ToTheEnd =
        {
            "click LeftClickableArea", "run 2.2", "click LeftClickableArea", "run 1.4", "click LeftClickableArea", "run 2"
        };

        private static StoryGameView View => Object.FindObjectOfType<StoryGameView>();
        /// <summary>
        /// This is the id of the view active in the screen switcher, compared below with names such
        /// as GameController or ResultState.
        /// </summary>
        private static string Screen => View.Screens.ActiveView.Id;
        private static Player Hero => Object.FindObjectOfType<Player>();
        private static CurrencyWallet Coins => CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft);
        private static T Find<T>(string id) where T : View => (T)ViewPresenter.FindView(id);
        /// <summary>
        /// Level ids start at 0 and LevelButton numbers start at 1, so LevelButton 2 is Level(1);
        /// views without a level are skipped.
        /// </summary>
        private static LevelItemView Level(int id) => View.LevelViews.First(view => view.Level != null && view.Level.Id == id);

        /// <summary>Scene 1 on the map, after its saved level metas were set as given (unlocked ids).</summary>
        private static Game MapWithOpenLevels(params int[] open)
        {
            // The Game is made first so LevelHelper saves into its storage, and scene 1 is
            // reloaded afterwards so the map reads the new metas.
            var game = new Game(1);
            var helper = new LevelHelper();
            var metas = helper.LoadDefaultLevelMetas();
            foreach (var meta in metas.Metas)
            {
                // Each level not in the list is locked, including levels that are open by default.
                meta.Locked = !open.Contains(meta.Id);
            }
            helper.Save(metas);
            game.Do("scene 1", "run 1");
            return game;
        }

        [Fact]
        public void BuyableLevelOpensForItsCostAndIsSavedButNotWithTooFewCoins()
        {
            var game = new Game(1);
            // With no coins, clicking the buyable level leaves it in its buy-for-money state.
            game.Do("run 1", "click LevelButton 2");
            Assert.True(Level(1).IsOpenForMoneyState.Value);

            // 150 coins minus the level's cost leaves 50, so the price is 100. The level opens,
            // the next one becomes buyable, and the saved meta at index 1 is unlocked.
            Coins.Balance = 150;
            game.Do("click LevelButton 2");
            Assert.Equal(50, Coins.Balance);
            Assert.True(Level(1).IsOpen.Value);
            Assert.True(Level(2).IsOpenForMoneyState.Value);
            Assert.False(new LevelHelper().LoadSavedLevelMetas().Metas[1].Locked);
        }

        [Fact]
        public void PlayingALevelCutsTreesKillsEnemiesDashesAndShakesOffStickyEnemies()
        {
            var game = new Game(1);
            // The first four inputs enter the level: wait on the map, pick level 1, select the
            // hero, then 2.5 s of play. The camera is centred on the hero to two decimals, and the
            // hero has no horizontal speed yet.
            game.Do(ToTheSaw.Take(4).ToArray());
            Assert.Equal("GameController", Screen);
            Assert.NotNull(GameObject.Find("Level 1-1(Clone)"));
            Assert.Equal("Background 0(Clone)", UnityEngine.Camera.main.transform.GetChild(0).name);
            Assert.Equal(Hero.transform.position.x, UnityEngine.Camera.main.transform.position.x, 2);
            Assert.Equal(0f, Hero.GetComponent<Rigidbody2D>().velocity.x, 1);

            // The rest of ToTheSaw cuts two trees, worth two wood, and kills one bear and the
            // skunk, whose object is then gone.
            game.Do(ToTheSaw.Skip(4).ToArray());
            Assert.Equal(2, PlayerPrefs.GetInt("TreesForLevel"));
            Assert.Equal(2, CurrencyWallet.GetCurrencyWallet(CurrencyType.Wood).Balance);
            Assert.Equal(1, PlayerPrefs.GetInt("BearsForLevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("SkunksForLevel"));
            Assert.Null(GameObject.Find("Skunk"));

            // One more second past the saw leaves the hero below the full speed of 450; the taps
            // of ToTheHeartTree bring it back without the hero dying.
            game.Do("run 1");
            Assert.True(Hero.Speed < 450f);
            game.Do(ToTheHeartTree.Skip(1).ToArray());
            Assert.Equal(450f, Hero.Speed);
            Assert.False(Hero.IsDead);

            // Holding left while tapping right sets the animator's IsDashing flag, and the hold is
            // released before the next check.
            game.Do("press LeftClickableArea", "click RightClickableArea");
            Assert.True(Hero.GetComponent<Animator>().GetBool("IsDashing"));
            game.Do("release LeftClickableArea");

            // A long press ends with one long release, of its own side, whatever the other side does.
            var longReleases = new List<TwoSideTapControllerView.ViewSide>();
            // TapEvents is static, so the handler is removed before the assert to keep it out of
            // later tests.
            System.Action<TwoSideTapControllerView.TapEventArgs> onLongRelease = e => longReleases.Add(e.Side);
            TwoSideTapControllerView.TapEvents.OnTapUpLong += onLongRelease;
            // Left is held for 0.3 s with a right tap in between, then released; exactly one long
            // release, for Left, must be raised.
            game.Do("press LeftClickableArea", "run 0.3", "click RightClickableArea", "release LeftClickableArea");
            TwoSideTapControllerView.TapEvents.OnTapUpLong -= onLongRelease;
            Assert.Equal(new[] { TwoSideTapControllerView.ViewSide.Left }, longReleases);
        }

        [Fact]
        public void RestartWhileLatchedGivesTheSpeedBackOnTheNextTap()
        {
            var game = new Game(1);
            game.Do(ToTheSaw);
            game.Do("run 1");
            Assert.True(Hero.Speed < 450f);
            // The restart comes from the pause menu while the speed is still reduced; after 1.5 s
            // of loading, one tap must restore the full 450.
            game.Do("click Options", "click RestartButton", "run 1.5", "click RightClickableArea");
            Assert.Equal("GameController", Screen);
            Assert.Equal(450f, Hero.Speed);
        }

        [Fact]
        public void FinishingGivesStarsOpensAndSavesTheNextLevelAndLoadsIt()
        {
            var game = new Game(1);
            // Do returns the log of all inputs, which is searched below for the stars and for the
            // reports sent on finishing.
            var log = game.Do(ToTheSaw.Concat(ToTheHeartTree).Concat(ToTheEnd).ToArray());
            // Two of the three trees cut: two stars, and the level's own counts reported.
            Assert.Contains("Stars:2", log);
            Assert.Contains("ACHIEVEMENT_TREES_1 incremented by 2", log);
            Assert.Contains("score 2 reported to CgkIjNSb3YAdEAIQAw", log);
            Assert.Contains("ACHIEVEMENT_SKUNKS_1 incremented by 1", log);
            Assert.Equal("ResultState", Screen);
            // The save holds 2 stars for level 0 and level 1 unlocked, and level 2 becomes
            // buyable.
            var saved = new LevelHelper().LoadSavedLevelMetas().Metas;
            Assert.Equal(2, saved[0].Stars);
            Assert.False(saved[1].Locked);
            Assert.True(Level(2).IsOpenForMoneyState.Value);

            // Next level loads id 1, built from the Level 1-2 prefab, within 1.5 s.
            game.Do("click NextLevelButton", "run 1.5");
            Assert.Equal("GameController", Screen);
            Assert.Equal(1, StoryMode.Current.Level.Id);
            Assert.NotNull(GameObject.Find("Level 1-2(Clone)"));

            // Reloading the map shows the saved state: the Stars2 sprite on the first level and
            // the same open and buyable levels.
            game.Do("scene 1", "run 1");
            Assert.Equal("Levels/Stars2", Level(0).Stars.Sprite.Value.Path);
            Assert.True(Level(1).IsOpen.Value);
            Assert.True(Level(2).IsOpenForMoneyState.Value);
        }

        [Fact]
        public void DeathOnTheSawRestartsTheLevelBehindTheLoadingScreen()
        {
            var game = new Game(1);
            game.Do(ToTheSaw);
            // The left tap turns the hero back into the saw. He is dead after 0.8 s, the loading
            // screen shows 0.5 s later, and 1.5 s after that he is alive again near the start,
            // below x 10.
            game.Do("click LeftClickableArea", "run 0.8");
            Assert.True(Hero.IsDead);
            game.Do("run 0.5");
            Assert.Equal("LoadingScreen", Screen);
            game.Do("run 1.5");
            Assert.Equal("GameController", Screen);
            Assert.False(Hero.IsDead);
            Assert.True(Hero.transform.position.x < 10f);
        }

        // The ad rate counts deaths and finishes: the 4th shows an ad, the 5th the no-ads offer;
        // finishing level 3 (id 2) opened by play shows the arcade notice once, before any ad.
        [Theory]
        [InlineData(0, 3, false, "AdvertisementScreen", null, "ResultState")]
        [InlineData(0, 4, false, "OfferScreen", "DenyOffer", "ResultState")]
        [InlineData(0, 3, true, "AdvertisementScreen", null, "GameController")]
        [InlineData(0, 4, true, "OfferScreen", "AcceptOffer", "GameController")]
        [InlineData(2, 3, false, "ArcadeUnlockNotificationScreen", "DenyOffer", "ResultState")]
        public void AdRateAndArcadeNoticeComeBeforeResultsOrRestart(int level, int rate, bool die, string first, string click, string then)
        {
            // Levels 0 to 2 are opened so that level 2 can be played without buying it.
            var game = MapWithOpenLevels(0, 1, 2);
            game.Do("click LevelButton " + (level + 1), "click SelectHero", "run 1.5");
            // RateCounter is set after the level loads, so the death or finish counts as the 4th
            // with 3 stored or the 5th with 4 stored.
            PlayerPrefs.SetInt("RateCounter", rate);
            // At x 60, y 7 the hero dies within a second; at x 115 near the ground he finishes
            // within 0.2 s.
            Hero.transform.position = die ? new Vector3(60f, 7f, 0f) : new Vector3(115f, 0.3f, 0f);
            game.Do("run " + (die ? 1 : 0.2));
            Assert.Equal(first, Screen);
            if (click == "AcceptOffer")
            {
                // Only an accepted offer needs the store's approval; without it, the purchase is
                // declined.
                StandardPurchasingModule.ApproveNextPurchaseForTest();
            }
            // With no button to click, the ad screen is simply waited out; 3.5 s later the results
            // or the restarted level must be showing.
            game.Do(click == null ? "run 0" : "click " + click, "run 3.5");
            Assert.Equal(then, Screen);
            // AdsFree reads 1 only after an accepted offer and -1 in the other rows;
            // Arcade_Notification reads -999 after level 2 and 999 otherwise.
            Assert.Equal(click == "AcceptOffer" ? 1 : -1, PlayerPrefs.GetInt("AdsFree"));
            Assert.Equal(level == 2 ? -999 : 999, PlayerPrefs.GetInt("Arcade_Notification"));
        }

        [Fact]
        public void PauseSettingsAndBackFromTheStartScreen()
        {
            var game = new Game(0);
            // Starts in scene 0, so pause and settings are reached through the start screen and
            // the map.
            game.Do("run 2", "click ContinueButton", "run 2", "click LevelButton 1", "click SelectHero", "run 1.5");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

            game.Do("click Options");
            Assert.Equal("PauseScreen", Screen);
            // Pause stops time at timeScale 0, and resume sets it back to 1.
            Assert.Equal(0f, Time.timeScale);
            // Each button is tapped once: sound and music turn off, and the language moves to ru.
            game.Do("click SettingsButton", "click SoundButton", "click MusicButton", "click LanguageButton");
            var music = Object.FindObjectOfType<MusicManager>();
            Assert.False(music.IsSoundEnabled);
            Assert.False(music.IsMusicEnabled);
            Assert.Equal("ru", PlayerPrefs.GetString("lang"));
            Assert.Equal("Назад", Find<Button>("SettingsBackButton").Text.Value);
            // From ru the next language is de, and four more taps land on en.
            game.Do("click LanguageButton");
            Assert.Equal("Zurück", Find<Button>("SettingsBackButton").Text.Value);
            game.Do("click LanguageButton", "click LanguageButton", "click LanguageButton", "click LanguageButton");
            Assert.Equal("en", PlayerPrefs.GetString("lang"));

            game.Do("click SettingsBackButton");
            Assert.Equal("PauseScreen", Screen);
            game.Do("click ResumeButton");
            Assert.Equal("GameController", Screen);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CoinShopShowsPricesAndDepositsOnlyWhatTheStoreApproves()
        {
            var game = new Game(1);
            game.Do("run 1", "click CoinShopButton");
            Assert.Equal("CurrencyScreen", Screen);
            // Item 1 shows 1500 coins and a store price text of 1.99 USD.
            Assert.Equal("1500", Find<Label>("ItemPurchaseLabel1").Text.Value);
            Assert.Equal("1.99 USD", Find<Button>("ItemPurchase1").Text.Value);

            // Without an approval, item 0 is declined and the balance stays 0; once approved, item
            // 2 deposits 5000.
            game.Do("click ItemPurchase0");
            Assert.Equal(0, Coins.Balance);
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            game.Do("click ItemPurchase2");
            Assert.Equal(5000, Coins.Balance);
            game.Do("click BackButton");
            Assert.Equal("First", Screen);

            // The arcade made after the scene change gets the store too.
            game.Do("scene 2", "run 0.1");
            // In scene 2 the arcade's first coin item shows 700.
            Assert.Equal("700", Object.FindObjectOfType<ArcadeGameView>().ItemPurchaseLabel0.Text.Value);
        }
    }
}
