// The platform services through the game's own code: the start scene's sign-in and helpers,
// leaderboard totals, achievement groups, the cloud save and declined purchases.
using System;
using System.IO;
using Components;
using Components.Integrations;
using Components.UI.Views;
using Data;
using GooglePlayGames;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the platform services through a Game host and checks what they leave behind. SignedIn
    /// runs the start scene for a second and asserts that the user is authenticated and that both
    /// helpers exist before a test goes on. The leaderboard test posts scores on top of totals kept
    /// in PlayerPrefs, then pauses to save. It deletes the local prefs file and starts a new Game
    /// on the same folder to check that the sign-in restores coins, skin and totals. The
    /// achievement test reports progress across two sign-ins, and the purchase test checks that
    /// declined buys change neither the wallet nor the ads flag.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>The start scene run for a second: its GooglePlayOAuthHelper has signed in and made the helpers.</summary>
        private static Game SignedIn(string dataFolder = null)
        {
            // Scene 0 is the start scene; one simulated second is expected to finish the sign-in,
            // which the asserts check before the game is returned.
            var game = new Game(0, dataFolder);
            game.Do("run 1");
            Assert.True(Social.localUser.authenticated);
            Assert.NotNull(AchievementHelper.Current);
            Assert.NotNull(LeaderboardHelper.Current);
            return game;
        }

        private static long Best(string board)
        {
            // The score is read as soon as LoadScores returns, so a value only arrives if the
            // callback runs at once; an empty board or a callback that has not run yields -1.
            long best = -1;
            PlayGamesPlatform.Instance.LoadScores(board, scores => best = scores.Length == 0 ? -1 : scores[0].value);
            return best;
        }

        [Fact]
        public void ScoresAddUpAndPauseSavesProgressThatTheNextSignInRestores()
        {
            // A unique temp folder keeps this test's saved data apart from other runs, and the
            // finally block removes it.
            var folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
            try
            {
                var game = SignedIn(folder);
                var trees = LeaderboardHelper.Current.LiderboardIds[0];
                PlayerPrefs.SetInt(LeaderboardHelper.LumberContestKey, 4);
                // PostScore adds to the stored total instead of replacing it: the 4 stored plus 3
                // posted gives 7, both on the board and under LumberContestKey.
                GPlayUtility.PostScore(trees, 3);
                Assert.Equal(7, Best(trees));
                Assert.Equal(7, PlayerPrefs.GetInt(LeaderboardHelper.LumberContestKey));
                // A board id the helper does not track takes the posted 5 as it is and leaves the
                // trees total at 7.
                GPlayUtility.PostScore("unknown", 5);
                Assert.Equal(5, Best("unknown"));
                Assert.Equal(7, PlayerPrefs.GetInt(LeaderboardHelper.LumberContestKey));

                // Three kinds of progress for the save to carry: 250 soft coins, the Ranger skin
                // and an arcade best of 40.
                CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Deposit(250);
                PlayerPrefs.SetString(Roster.SkinId, "Ranger");
                ArcadeMode.SaveBestScore(40);
                // The arcade posts its best score to the board that the next sign-in loads.
                game.Do("click ContinueButton", "run 0.1", "scene 2", "run 0.1");
                // Pausing the app triggers the save, and the log of the 0.1 s run after it must
                // report success.
                Assert.Contains("Games saved successfully", game.Do("app pause", "run 0.1"));

                // A fresh install on the same account: the sign-in at start restores the progress.
                File.Delete(Path.Combine(folder, "PlayerPrefs.txt"));
                // With the prefs file gone, every value below has to come back through the sign-in
                // at start, including the board totals of 7 and 40.
                game = new Game(0, folder);
                Assert.Equal(250, CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance);
                Assert.Equal("Ranger", PlayerPrefs.GetString(Roster.SkinId));
                Assert.Equal(40, ArcadeMode.GetBestScore());
                Assert.Equal(7, PlayerPrefs.GetInt(LeaderboardHelper.LumberContestKey));
                Assert.Equal(40, PlayerPrefs.GetInt(LeaderboardHelper.ArcadeKey));
                Assert.DoesNotContain("Exception:", game.Log.ToString());
            }
            finally
            {
                // Reset and the folder delete run in finally, so a failed assert still leaves no
                // state or files behind.
                EngineHost.Reset();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AchievementGroupsReachThePlatformButNotTheCompletedOnes()
        {
            var folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
            try
            {
                SignedIn(folder);
                // Reporting 100 completes TREES_3 during the first sign-in.
                Social.ReportProgress("ACHIEVEMENT_TREES_3", 100, success => { });
                // The next sign-in loads it as completed.
                var game = SignedIn(folder);
                // IncrementGroup adds steps to each listed achievement that is not completed:
                // TREES_1 gets 2 and then 3, for 5 in total, and TREES_2 gets 2. TREES_3,
                // completed at load, gets nothing and stays at 100% with 0 steps.
                AchievementHelper.Current.IncrementGroup(2, "ACHIEVEMENT_TREES_1", "ACHIEVEMENT_TREES_2");
                AchievementHelper.Current.IncrementGroup(3, "ACHIEVEMENT_TREES_1", "ACHIEVEMENT_TREES_3");
                // Showing the achievements UI writes each achievement's percent and steps to the
                // log, which the asserts read.
                Social.ShowAchievementsUI();
                Assert.Contains("ACHIEVEMENT_TREES_1: 0%, 5 steps", game.Log.ToString());
                Assert.Contains("ACHIEVEMENT_TREES_2: 0%, 2 steps", game.Log.ToString());
                Assert.Contains("ACHIEVEMENT_TREES_3: 100%, 0 steps", game.Log.ToString());
            }
            finally
            {
                EngineHost.Reset();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DeclinedPurchasesChangeNothing()
        {
            // There is no sign-in here; the IAP manager is initialised by hand on a plain start
            // scene.
            new Game(0);
            var iap = IAPManager.GetInstance();
            iap.Init();
            Assert.True(iap.Initialized);
            var wallet = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft);

            // With no approval queued, the store declines the buy: no coins arrive, and AdsFree
            // reads -1 rather than the fallback of 0, so the key is set to -1.
            iap.BuyProduct(IAPManager.OfferN1);
            Assert.Equal(0, wallet.Balance);
            iap.BuyProduct(IAPManager.NoAds);
            Assert.Equal(-1, PlayerPrefs.GetInt("AdsFree", 0));
        }
    }
}
