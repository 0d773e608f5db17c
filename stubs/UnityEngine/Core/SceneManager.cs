// Stand-in for Unity's SceneManager: the build list that EngineHost.AddScene fills; loads happen at the end of a frame.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>Only single loads (the new scene replaces the old one) are made.</summary>
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }

        public static bool operator ==(Scene a, Scene b) { return a.buildIndex == b.buildIndex && a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Scene s && s == this; }
        public override int GetHashCode() { return buildIndex; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return EngineHost._scenes.Count; } }

        public static Scene GetActiveScene()
        {
            return EngineHost._activeScene;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode is ignored, so every load replaces the current scene.
            Queue(sceneBuildIndex);
        }

        /// <summary>Progress holds at 0.9 until allowSceneActivation; the scene then loads at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(sceneBuildIndex);
        }

        private static AsyncOperation Queue(int index)
        {
            if (!EngineHost._scenes.ContainsKey(index))
            {
                Debug.LogError("LoadScene: no build scene " + index + " was added with EngineHost.AddScene");
                return null;
            }
            var op = new AsyncOperation { _scene = index };
            EngineHost._loads.Add(op);
            return op;
        }

        internal static void RaiseLoaded(Scene scene)
        {
            try
            {
                sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
