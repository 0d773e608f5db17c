// The engine rules the game's scripts rest on, checked through those scripts in small test scenes:
// real-time and scaled delays, the held-back background scene load, an actor's running, grounding
// and jumping, a hazard trigger killing the hero, and the pool handing out copies.
using System;
using System.IO;
using Assets.Scripts.Components;
using Assets.Scripts.Utils;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class EngineTests
    {
        private class Host : MonoBehaviour
        {
        }

        /// <summary>A clean engine with the project's layers, and scene 50 built by build and loaded.</summary>
        private static void Scene(Action build)
        {
            EngineHost.Reset();
            Console.SetOut(new StringWriter());
            EngineHost.SetLayers(Scenes.Layers);
            EngineHost.AddScene(50, "Test", build);
            SceneManager.LoadScene(50);
            EngineHost.Step();
        }

        [Fact]
        public void RealtimeDelayFiresWhilePausedAndScaledDelayWaitsForTime()
        {
            Scene(() => new GameObject("Host").AddComponent<Host>());
            var host = Object.FindObjectOfType<Host>();
            int before = 0, realtime = 0, scaled = 0;
            Time.timeScale = 0f;
            host.StartCoroutine(Coroutines.MakeDelayRealtime(() => before++, () => realtime++, 0.5f));
            host.StartCoroutine(Coroutines.MakeDelay(() => scaled++, 0.5f));
            Assert.Equal(1, before);

            EngineHost.Run(0.3f);
            Assert.Equal(0, realtime);
            EngineHost.Run(0.3f);
            Assert.Equal(1, realtime);
            EngineHost.Run(2f);
            Assert.Equal(0, scaled);

            Time.timeScale = 1f;
            EngineHost.Run(0.6f);
            Assert.Equal(1, scaled);
        }

        [Fact]
        public void BackgroundLoadRaisesLevelLoadedAndSwitchesSceneOnlyAfterAcceptLoad()
        {
            Scene(() => new GameObject("Host").AddComponent<Host>());
            EngineHost.AddScene(51, "Next", () => new GameObject("Next Content"));
            var loader = new SceneLoadUtility.AsyncSceneLoader(51);
            int loaded = 0;
            loader.LevelLoaded += () => loaded++;
            Object.FindObjectOfType<Host>().StartCoroutine(loader.LoadAsync());

            for (int i = 0; i < 10; i++)
            {
                EngineHost.Step();
                loader.UpdateProgress();
            }
            Assert.True(loaded > 0);
            Assert.Equal(50, SceneManager.GetActiveScene().buildIndex);
            Assert.Null(GameObject.Find("Next Content"));

            loader.AcceptLoad();
            EngineHost.Step();
            Assert.Equal(51, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(GameObject.Find("Next Content"));
            Assert.Null(GameObject.Find("Host"));
        }

        [Fact]
        public void HeroOnGroundRunsJumpsLandsAndDiesInTheSawAhead()
        {
            Scene(() =>
            {
                Scenes.Camera(false);
                Scenes.Block("Ground", null, 50f, -0.5f, 120f, 1f, "Ground", "Platform");
                Object.Instantiate(Scenes.PlayerPrefab(false), new Vector3(0f, 1.05f, 0f), Quaternion.identity);
                var saw = Scenes.Trigger("Saw", null, 40f, 1f, 1f, 2f);
                Scenes.Sounds(saw);
                saw.AddComponent<DieCollider>();
            });
            var hero = Object.FindObjectOfType<Player>();
            int died = 0;
            hero.OnDied += () => died++;
            EngineHost.Run(0.5f);
            Assert.True(hero.IsGrounded);
            var x = hero.transform.position.x;
            EngineHost.Run(1f);
            Assert.InRange(hero.transform.position.x - x, 8f, 10f);

            EngineHost.PressKey(KeyCode.A);
            EngineHost.Run(0.3f);
            Assert.False(hero.IsGrounded);
            Assert.True(hero.transform.position.y > 2f);
            EngineHost.Run(2f);
            Assert.True(hero.IsGrounded);
            Assert.InRange(hero.transform.position.y, 0.9f, 1.1f);
            Assert.False(hero.IsDead);

            EngineHost.Run(2.5f);
            Assert.True(hero.IsDead);
            Assert.InRange(hero.transform.position.x, 38f, 40f);
            EngineHost.Run(1f);
            Assert.Equal(1, died);
        }

        [Fact]
        public void PoolHandsEachCopyOutOnce()
        {
            var pool = new ObjectPool<string, GameObject>();
            pool.Add("Bear", new GameObject("Bear 1"));
            pool.Add("Skunk", new GameObject("Skunk 1"));
            pool.Add("Bear", new GameObject("Bear 2"));

            Assert.Equal("Bear 1", pool.Get("Bear").name);
            Assert.Equal("Bear 2", pool.Get("Bear").name);
            Assert.Null(pool.Get("Bear"));
            Assert.Equal("Skunk 1", pool.Get("Skunk").name);
            Assert.Null(pool.Get("Wolf"));
        }
    }
}
