// Scene 0, "Start": the start screen, and the objects that live for the whole game.
using Components;
using Components.Analitycs;
using Components.Integrations;
using MarkLight;
using UnityEngine;
using UnityEngine.Audio;

namespace Example
{
    public static partial class Scenes
    {
        public static void BuildStart()
        {
            Presenter("StartScreenView");

            var achievements = EngineHost.CreatePrefab("Achievements");
            achievements.AddComponent<AchievementHelper>();
            var leaderboards = EngineHost.CreatePrefab("Leaderboards");
            leaderboards.AddComponent<LeaderboardHelper>();
            Make("GooglePlay", null, typeof(GooglePlayOAuthHelper)).GetComponent<GooglePlayOAuthHelper>()
                .Set("_achievementsPrefab", achievements)
                .Set("_leaderboardsPrefab", leaderboards);

            var music = Make("Music", null, typeof(MusicManager));
            music.GetComponent<AudioSource>().loop = true;
            music.GetComponent<MusicManager>()
                .Set("_audioMixer", new AudioMixer())
                .Set("_audioClips", new[] { new AudioClip("MainTheme"), new AudioClip("Lounge"), new AudioClip("InGame") })
                .Set("_defaultSoundValue", 0f)
                .Set("_defaultMusicValue", 0f);

            Make("Analitycs", null, typeof(GameAnalitycsHelper));
        }

        /// <summary>The scene's UI: a ViewPresenter showing the main view of that type.</summary>
        public static ViewPresenter Presenter(string mainView)
        {
            var presenter = Make("ViewPresenter", null, typeof(ViewPresenter)).GetComponent<ViewPresenter>();
            presenter.MainView = mainView;
            return presenter;
        }
    }
}
