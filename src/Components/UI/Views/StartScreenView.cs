/*
 * Start screen that applies the saved language in Awake, then begins loading the main game UI
 * scene in Start and advances that load every frame in Update. When loading is done, IsLoaded is
 * set through SetValue so bound markup can react. AcceptLevelTransition shows the loading page and
 * lets the loader complete the scene change.
 */
using System;
using static Assets.Scripts.Utils.SceneLoadUtility;
using MarkLight;
using MarkLight.Animation;
using MarkLight.Views.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;


namespace Components.UI.Views
{
    public class StartScreenView : View
    {
        private const int DefaultState = 0;

        private const int Loading = 1;

        public ViewSwitcher Switcher;


        public bool IsLoaded;

        private AsyncSceneLoader _loader;

        protected void Awake()
        {
            string config = L18N.GetSavedLanguage();
            ResourceDictionary.SetConfiguration(config);
            ResourceDictionary.NotifyObservers();
        }

        protected void Start()
        {
            _loader = new AsyncSceneLoader(SceneIndex.MAIN_GAME_UI, LoadSceneMode.Single);
            _loader.LevelLoaded += OnLoadSuccess;
            this.StartCoroutine(_loader.LoadAsync());
        }

        protected void Update()
        {
            this._loader.UpdateProgress();
        }

        public void AcceptLevelTransition()
        {
            Switcher.SwitchTo(Loading);
            _loader.AcceptLoad();
        }

        private void OnLoadSuccess()
        {
            this.SetValue(() => IsLoaded, true);
        }
    }
}
