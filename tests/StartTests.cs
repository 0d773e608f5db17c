// The example's scene 0: the start screen, the platform services and music.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Components;
using Components.Analitycs;
using MarkLight.Views.UI;
using MarkLight;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the start scene from end to end. The saved language is applied to the continue button
    /// and carried into the map scene. The analytics send waits for a network and then clears its
    /// counts. Music plays at start. The analytics test routes HttpClient through proxies: first
    /// one that is not expected to answer, then a one-shot loopback listener that replies 200. The
    /// previous proxy is restored at the end.
    /// </summary>
    public class StartTests
    {
        private static string NewFolder()
        {
            // Each test gets its own temp folder, so saved prefs do not leak between tests.
            var dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void StartScreenAppliesSavedLanguageLoadsMapAndContinuesOnTap()
        {
            var dir = NewFolder();
            // This first Game exists so the language can be written to PlayerPrefs for the folder
            // before the second Game starts on it and reads it back.
            new Game(0, dir);
            PlayerPrefs.SetString(L18N.LangTag, "de");

            var game = new Game(0, dir);
            game.Do("run 0.5");
            var button = (Button)ViewPresenter.FindView("ContinueButton");
            Assert.Equal("Tippen zum Fortfahren", button.Text.Value);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            // The tap loads scene 1 within 0.2 s, and a further second lets the map's menu appear,
            // still in German.
            game.Do("click ContinueButton", "run 0.2");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            game.Do("run 1");
            Assert.Equal("Einstellungen", ((Button)ViewPresenter.FindView("MenuSettingsButton")).Text.Value);
        }

        [Fact]
        public void AnalyticsWaitsForTheNetworkThenSendsAndClearsTheCounts()
        {
            // Not signed in: nothing goes out, and the counts stay for the next send.
            EngineHost.Reset();
            AnalitycEvents.Increment(AnalitycEvents.CharacterBought, 2);
            // Send is called with no signed-in user, so the count of 2 has to stay stored.
            new GameAnalitycs(new GooglePlayServiceAnalitycsProvider(), new Session(), new UnityLocalStorageProvider()).Send();
            Assert.Equal(2, PlayerPrefs.GetInt(AnalitycEvents.CharacterBought));

            var previous = HttpClient.DefaultProxy;
            try
            {
                // A loopback proxy that nothing is expected to serve makes the request fail, and
                // entering scene 1 must log No Connection.
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
                // The answer comes in the next frame, even when the input leaves the scene at once.
                Assert.Contains("No Connection", new Game(0).Do("scene 1"));

                // Port 0 lets the system choose a free port, which is read back for the proxy
                // address; the listener reads one request and answers with an empty 200 before
                // closing.
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Task.Run(() =>
                {
                    using (var client = probe.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        stream.Read(new byte[4096], 0, 4096);
                        var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                });
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port);
                var game = new Game(0);
                AnalitycEvents.Increment(AnalitycEvents.CharacterBought, 2);
                // Through the reachable proxy, the send logs the event with its count of 2 and
                // resets the stored count to 0.
                Assert.Contains("event CharacterBought = 2", game.Do("scene 1"));
                Assert.Equal(0, PlayerPrefs.GetInt(AnalitycEvents.CharacterBought));
                probe.Stop();
            }
            finally
            {
                // DefaultProxy is process-wide, so it is restored even when an assert fails.
                HttpClient.DefaultProxy = previous;
            }
        }

        [Fact]
        public void MainThemePlaysAtStart()
        {
            new Game(0).Do("run 0.1");
            // After 0.1 s of scene 0, the MusicManager's AudioSource must be playing the MainTheme
            // clip.
            var source = UnityEngine.Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            Assert.Equal("MainTheme", source.clip.name);
        }
    }
}
