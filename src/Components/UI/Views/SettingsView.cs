/*
 * Settings panel that shows sound and music as On or Off text and cycles through the UI languages.
 * Initialize reads the audio state from a MusicManager in the scene, or defaults both to on when
 * none exists, and then applies the saved language. The toggles flip the bound flag, update the
 * text and pass the new flag to the manager if one was found.
 */
using MarkLight;
using MarkLight.Views.UI;
using Utils;
using Debug = UnityEngine.Debug;
using Region = MarkLight.Views.UI.Region;

namespace Components.UI.Views
{
    public class SettingsView : Region
    {
        private const string OnString = "On";
        private const string OffString = "Off";


        public _string SoundEnabledText;
        public _bool SoundEnabled;


        public _string MusicEnabledText;
        public _bool MusicEnabled;

        public _string Language;


        private MusicManager _musicManager;


        public override void Initialize()
        {
            base.Initialize();
            SetAudioSettings();
            SetLanguage();
        }

        public void ToggleSound()
        {
            SoundEnabled.Value = !SoundEnabled.Value;
            SoundEnabledText.Value = SoundEnabled.Value ? OnString : OffString;
            if (_musicManager != null)
                _musicManager.MuteSound(SoundEnabled.Value);
        }

        public void ToggleMusic()
        {
            MusicEnabled.Value = !MusicEnabled.Value;
            MusicEnabledText.Value = MusicEnabled.Value ? OnString : OffString;

            if (_musicManager != null)
                _musicManager.MuteMusic(MusicEnabled.Value);
        }

        public void SwitchLanguage()
        {
            // Next gives the language after the current one; SetLang returns its configuration,
            // which is applied so that bound text updates.
            var next = L18N.Next();
            var config = L18N.SetLang(next);
            ResourceDictionary.SetConfiguration(config);
            ResourceDictionary.NotifyObservers();
            Language.Value = L18N.Is(next);
        }

        private MusicManager GetMusicManager()
        {
            // Reuses the cached manager if there is one, otherwise searches the scene; the result
            // can still be null.
            return _musicManager == null ? FindObjectOfType<MusicManager>() : _musicManager;
        }

        private void SetAudioSettings()
        {
            _musicManager = GetMusicManager();
            if (_musicManager != null)
            {
                MusicEnabled.Value = _musicManager.IsMusicEnabled;
                SoundEnabled.Value = _musicManager.IsSoundEnabled;
                MusicEnabledText.Value = _musicManager.IsMusicEnabled ? OnString : OffString;
                SoundEnabledText.Value = _musicManager.IsSoundEnabled ? OnString : OffString;
            }
            else
            {
                // With no MusicManager, the toggles change only the displayed values.
                Debug.LogWarning("Use default settings");
                MusicEnabled.Value = true;
                SoundEnabled.Value = true;
                MusicEnabledText.Value = OnString;
                SoundEnabledText.Value = OnString;
            }
        }

        private void SetLanguage()
        {
            ResourceDictionary.SetConfiguration(L18N.GetSavedLanguage());
            ResourceDictionary.NotifyObservers();
            Language.Value = L18N.Is(L18N.GetSavedLanguage());
        }
    }
}
