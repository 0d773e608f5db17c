/*
 * Loads scenes by build index, either at once or in the background with activation held back.
 * AsyncSceneLoader starts the load in a coroutine and relies on the caller polling UpdateProgress
 * to copy the operation's progress. It raises LevelLoaded once the load is waiting for activation,
 * and the load finishes only when AcceptLoad is called.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;

namespace Assets.Scripts.Utils
{
    public static class SceneLoadUtility
    {
        /// <summary>
        /// Reloads the active scene by its build index; Single mode unloads every other loaded
        /// scene.
        /// </summary>
        public static void LoadCurrentSceneViaSingle()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
        }

        public static void LoadAsSingle(int index)
        {
            SceneManager.LoadScene(index, LoadSceneMode.Single);
        }

        public class AsyncSceneLoader
        {
            public event Action LevelLoaded = delegate { };

            public AsyncSceneLoader(int sceneBuildIndex, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
            {
                SceneBuildIndex = sceneBuildIndex;
                LoadSceneMode = loadSceneMode;
                // Works before any load starts: 0 is below 0.9, so the setter's && stops before it
                // reads _operation, which is still null here.
                Progress = 0;
            }

            public AsyncSceneLoader(LoadSceneMode loadSceneMode = LoadSceneMode.Single)
            {
                SceneBuildIndex = 0;
                LoadSceneMode = loadSceneMode;
                Progress = 0;
            }

            public int SceneBuildIndex { get; private set; }
            public LoadSceneMode LoadSceneMode { get; private set; }
            private AsyncOperation _operation;


            private float _progress;
            public float Progress
            {
                get
                {
                    return _progress;
                }
                private set {
                    _progress = value;
                    // With activation off, Unity holds progress at 0.9 until activation is
                    // allowed. So this fires on every UpdateProgress call while the scene waits,
                    // and subscribers may be called repeatedly.
                    if(_progress >= 0.9f && !_operation.isDone)
                    {
                        LevelLoaded();
                    }
                }
            }

            public System.Collections.IEnumerator LoadAsync()
            {
                _operation = SceneManager.LoadSceneAsync(SceneBuildIndex, LoadSceneMode);
                // With activation held, the coroutine stays at yield return until AcceptLoad sets
                // this to true.
                _operation.allowSceneActivation = false;
                yield return _operation;
            }

            public System.Collections.IEnumerator LoadAsync(int scene)
            {
                SceneBuildIndex = scene;
                _operation = SceneManager.LoadSceneAsync(scene, LoadSceneMode);
                _operation.allowSceneActivation = false;
                yield return _operation;
            }

            /// <summary>
            /// Needs a prior LoadAsync; with no operation started, _operation is null and this
            /// throws.
            /// </summary>
            public void AcceptLoad()
            {
                _operation.allowSceneActivation = true;
            }

            public void UpdateProgress()
            {
                if (_operation == null)
                {
                    return;
                }
                Progress = _operation.progress;
            }
        }

        public static void ReloadScene(LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, loadSceneMode);
        }
    }
}
