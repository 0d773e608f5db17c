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
            BuildLasting();
            Make("Analitycs", null, typeof(GameAnalitycsHelper));
        }

        /// <summary>What scene 0 leaves for the whole game: the sign-in with its helpers' prefabs, and the music.</summary>
        public static void BuildLasting()
        {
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
