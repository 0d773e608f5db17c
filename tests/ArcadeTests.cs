// The arcade, through the example's scene 2: a run to the results, the ways back into the
// run, and the track rules the run rests on.
using System;
using System.Linq;
using Assets.Scripts.Components;
using Components;
using Components.Generators;
using Components.UI.Views;
using Data;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ArcadeTests
    {
        private static ArcadeGameView View
        {
            get { return Object.FindObjectOfType<ArcadeGameView>(); }
        }

        private static Player Player
        {
            get { return Object.FindObjectOfType<Player>(); }
        }

        private static Module[] Modules()
        {
            return GameObject.Find("Modules").GetComponentsInChildren<Module>().OrderBy(m => m.transform.position.x).ToArray();
        }

        [Fact]
        public void RunEndsInResultsAndRevivesAtMostTwice()
        {
            var game = new Game(2);
            // Ads on and their rate due: the first death goes through an ad, the next through the offer.
            PlayerPrefs.SetInt("AdsFree", -1);
            PlayerPrefs.SetInt("RateCounter", 4);
            game.Do("run 3");
            Assert.Contains(Modules(), m => m.Anchor.Left.position.x > Player.transform.position.x + 15f);

            // Trees are cut on the way; the first bear of the second score band kills.
            for (int i = 0; i < 7; i++)
            {
                game.Do("click RightClickableArea", "run 2.2");
            }
            var output = game.Do("run 5", "show");
            Assert.Contains("[Ads] showing placement video", output);
            Assert.Contains("switcher ScreenSwitcher: Results", output);
            var deathX = Player.transform.position.x;
            Assert.True(Player.IsDead);
            Assert.Equal(Mathf.RoundToInt((deathX - 10f) / 50f).ToString(), View.ArcadeScore.Text.Value);
            Assert.Equal(3, ArcadeMode.GetBestScore());

            // Too few coins: no revive; a rewarded ad revives at the last spawn point behind.
            output = game.Do("click ReviveByCoinButton", "show");
            Assert.DoesNotContain("Revive by coins", output);
            Assert.Contains("switcher ScreenSwitcher: Results", output);
            CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Deposit(100);
            output = game.Do("click ReviveByAdButton", "run 1", "show");
            Assert.Contains("[Ads] showing placement reviveRewardedVideo", output);
            Assert.Contains("switcher ScreenSwitcher: InGameScreen", output);
            Assert.False(Player.IsDead);
            Assert.False(View.IsPlayerLoose.Value);
            Assert.InRange(Player.transform.position.x, deathX - 10f, deathX - 2f);

            // Second death: the no-ads offer, denied, then results; now the coins revive.
            output = game.Do("run 3", "show");
            Assert.Contains("switcher ScreenSwitcher: AdRemoveOffer", output);
            game.Do("click DenyOffer", "click ReviveByCoinButton", "run 1");
            Assert.Equal(1, CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance);
            Assert.False(Player.IsDead);

            // Third death: both revives are spent.
            output = game.Do("run 3", "show");
            Assert.Contains("switcher ScreenSwitcher: Results", output);
            Assert.True(View.ReviveByAdButton.IsDisabled.Value);
            Assert.True(View.ReviveByCoinButton.IsDisabled.Value);
            Assert.DoesNotContain("Revive by ad", game.Do("click ReviveByAdButton"));

            // The shops and back.
            Assert.Contains("ScreenSwitcher: StoreScreenView", game.Do("click ShopButton", "show"));
            Assert.Contains("ScreenSwitcher: CurrencyScreen", game.Do("click CoinShopButton", "show"));
            Assert.Contains("ScreenSwitcher: StoreScreenView", game.Do("key Escape", "show"));
            Assert.Contains("ScreenSwitcher: Results", game.Do("click StoreBackButton", "show"));

            // Restart: a new track from the start, the score and the revives reset.
            output = game.Do("click RestartButton", "run 1", "show");
            Assert.Contains("switcher ScreenSwitcher: InGameScreen", output);
            Assert.Equal("0", View.ArcadeScore.Text.Value);
            Assert.InRange(Player.transform.position.x, 0f, 10f);
            Assert.Equal(10f, Modules()[0].Anchor.Left.position.x, 3);
            Assert.Contains("view ArcadeGameView._tries = 0", output);

            // Pause and resume by Escape; settings from the pause screen; the map.
            output = game.Do("key Escape", "show");
            Assert.Contains("switcher ScreenSwitcher: PauseScreen", output);
            Assert.Equal(0f, Time.timeScale);
            output = game.Do("run 0.1", "key Escape", "show");
            Assert.Contains("switcher ScreenSwitcher: InGameScreen", output);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("ScreenSwitcher: SettingsScreen", game.Do("click Options", "click SettingsButton", "show"));
            Assert.Contains("ScreenSwitcher: PauseScreen", game.Do("click SettingsBackButton", "show"));
            Assert.Contains("scene 1 Story", game.Do("click MapButton", "run 2", "show"));
        }

        [Fact]
        public void TrackFollowsScoreBandsJoinsAnchorsAndRespawnsBehind()
        {
            new Game(2);
            var factory = Object.FindObjectOfType<PrefabFactory>();
            var target = new GameObject("Target").transform;
            factory.Target = target;
            var scores = new System.Collections.Generic.Dictionary<Module, int>();
            for (float x = 0f; x <= 300f; x += 1f)
            {
                target.position = new Vector3(x, 1f, 0f);
                EngineHost.Step();
                foreach (var module in Modules().Where(m => !scores.ContainsKey(m)))
                {
                    scores[module] = Mathf.RoundToInt((x - 10f) / 50f);
                }
            }

            // Trees while the score is under 2, bears from 2 to 3 (the band turns one piece late).
            Assert.All(scores.Where(s => s.Value < 2), s => Assert.Equal(1, s.Key.Difficulty));
            Assert.All(scores.Where(s => s.Value == 3), s => Assert.Equal(2, s.Key.Difficulty));
            Assert.Contains(scores, s => s.Value >= 4);

            // Each piece's left anchor lies on the right anchor of the one before, from StartFrom on.
            var modules = Modules();
            Assert.Equal(new Vector3(10f, 0f, 0f), modules[0].Anchor.Left.position);
            for (int i = 1; i < modules.Length; i++)
            {
                Assert.True((modules[i - 1].Anchor.Right.position - modules[i].Anchor.Left.position).magnitude < 0.001f);
            }

            // Respawn: the nearest spawn point strictly left of the target, else MainSpawn.
            var spawn = modules[4].SpawnPoint.position;
            target.position = spawn + new Vector3(0.5f, 0f, 0f);
            Assert.Equal(spawn, factory.FindClosestLeftPointToPlayer());
            target.position = spawn;
            Assert.Equal(modules[3].SpawnPoint.position, factory.FindClosestLeftPointToPlayer());
            target.position = new Vector3(5f, 1f, 0f);
            Assert.Equal(GameObject.Find("MainSpawn").transform.position, factory.FindClosestLeftPointToPlayer());
        }
    }
}
