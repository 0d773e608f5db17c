// The host side of the engine stand-in: build scenes, the frame loop, input feeding, and the live object registry.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly SortedDictionary<int, (string, Action)> _scenes = new SortedDictionary<int, (string, Action)>();
        internal static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        private static readonly List<(Object, double)> _destroys = new List<(Object, double)>();
        internal static Scene _activeScene;
        internal static bool _building;
        private static string _dataFolder;

        /// <summary>Raised by Reset, for stand-ins that keep state of their own.</summary>
        public static event Action Resetting;

        /// <summary>Where PlayerPrefs (and other stand-ins) keep their files; null keeps them in memory. Setting it loads PlayerPrefs.</summary>
        public static string DataFolder
        {
            get { return _dataFolder; }
            set
            {
                _dataFolder = value;
                PlayerPrefs.Load();
            }
        }

        /// <summary>Forgets every object, scene, input, the time and PlayerPrefs (memory only).</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
            {
                if (!go._asset && go.transform._parent == null)
                {
                    Lifecycle.Destroy(go);
                }
                go._destroyed = true;
                foreach (var c in go._components)
                {
                    c._destroyed = true;
                }
            }
            _objects.Clear();
            _scenes.Clear();
            _loads.Clear();
            _destroys.Clear();
            _activeScene = default(Scene);
            _building = false;
            _dataFolder = null;
            PlayerPrefs._values.Clear();
            Coroutine.Clear();
            Input.Reset();
            Time.Reset();
            SceneManager.Reset();
            LayerMask.SetTable(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
            Resetting?.Invoke();
        }

        /// <summary>Adds a build scene; loading it runs build, which creates its objects (their Awake/OnEnable follow the build).</summary>
        public static void AddScene(int buildIndex, string name, Action build)
        {
            _scenes[buildIndex] = (name, build);
        }

        /// <summary>An asset GameObject: no messages, no Find; children parented under it are assets too.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void SetLayers(params string[] namesByIndex)
        {
            LayerMask.SetTable(namesByIndex);
        }

        /// <summary>The key is down (and held) for the next frame only, up the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            Input._pending.Add("key:" + key);
        }

        public static void PressButton(string name)
        {
            Input._pending.Add("button:" + name);
        }

        /// <summary>Queues a mouse state; each frame takes the next queued one (so a down then an up make a click over two frames).</summary>
        public static void SetMouse(Vector3 screenPos, bool buttonDown)
        {
            Input._mouseQueue.Enqueue((screenPos, buttonDown));
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in Behaviours(mb => true))
            {
                Lifecycle.Call(mb, "OnApplicationPause", paused, true);
            }
        }

        public static void SendApplicationQuit()
        {
            foreach (var mb in Behaviours(mb => true))
            {
                Lifecycle.Call(mb, "OnApplicationQuit");
            }
        }

        public static void Run(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-4);
            for (var i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>One frame of 0.02 s real time: fixed steps, Start, Update, coroutines, LateUpdate, animators, destroys, scene loads.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Input.BeginFrame();
            Time._realtime += Time.FrameSeconds;
            Time._deltaTime = Time.FrameSeconds * Time.timeScale;
            Time._time += Time._deltaTime;
            StartPhase();
            FixedPhase();
            StartPhase();
            Message(mb => mb._started, "Update");
            Coroutine.Resume();
            Message(mb => mb._started, "LateUpdate");
            // Animators advance after LateUpdate here, whereas Unity updates Normal-mode animators
            // before LateUpdate, so LateUpdate there sees the new pose.
            Animator.Tick(Time._deltaTime);
            DestroyPhase();
            LoadPhase();
            _objects.RemoveAll(g => g._destroyed || g._asset);
        }

        private static void StartPhase()
        {
            for (var pass = 0; pass < 10; pass++)
            {
                var list = Behaviours(mb => !mb._started && mb.enabled);
                if (list.Count == 0)
                {
                    return;
                }
                foreach (var mb in list)
                {
                    if (!mb._started && mb.isActiveAndEnabled && mb.gameObject.Running)
                    {
                        mb._started = true;
                        Lifecycle.Call(mb, "Start");
                    }
                }
            }
        }

        private static void FixedPhase()
        {
            var dt = Time.fixedDeltaTime;
            for (var n = 0; dt > 0f && Time._fixedTime + dt <= Time._time + 1e-6 && n < 100; n++)
            {
                Time._fixedTime += dt;
                Time._inFixedStep = true;
                try
                {
                    // The physics step runs before the FixedUpdate calls here, whereas Unity runs
                    // its simulation after FixedUpdate.
                    Physics2D.Step(dt);
                    Message(mb => mb._started, "FixedUpdate");
                }
                finally
                {
                    Time._inFixedStep = false;
                }
                dt = Time.fixedDeltaTime;
            }
        }

        private static void Message(Func<MonoBehaviour, bool> which, string name)
        {
            foreach (var mb in Behaviours(which))
            {
                if (mb.isActiveAndEnabled && mb.gameObject.Running)
                {
                    Lifecycle.Call(mb, name);
                }
            }
        }

        /// <summary>A snapshot of the behaviours on live objects active in the hierarchy.</summary>
        private static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> which)
        {
            var list = new List<MonoBehaviour>();
            foreach (var mb in Live<MonoBehaviour>())
            {
                if (which(mb))
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (var i = 0; i < _objects.Count; i++)
            {
                var go = _objects[i];
                if (!go._destroyed && !go._asset && go.activeInHierarchy)
                {
                    yield return go;
                }
            }
        }

        /// <summary>The components of type T on live objects active in the hierarchy, in creation order.</summary>
        internal static IEnumerable<T> Live<T>()
        {
            foreach (var go in LiveObjects())
            {
                var list = go._components;
                for (var i = 0; i < list.Count; i++)
                {
                    if (list[i] is T t && !list[i]._destroyed)
                    {
                        yield return t;
                    }
                }
            }
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add((obj, Time._time + t));
        }

        private static void DestroyPhase()
        {
            for (var pass = 0; pass < 10; pass++)
            {
                var due = _destroys.FindAll(d => d.Item2 <= Time._time + 1e-6);
                if (due.Count == 0)
                {
                    return;
                }
                _destroys.RemoveAll(d => d.Item2 <= Time._time + 1e-6);
                foreach (var d in due)
                {
                    Lifecycle.Destroy(d.Item1);
                }
            }
        }

        private static void LoadPhase()
        {
            while (_loads.Count > 0 && _loads[0].allowSceneActivation)
            {
                var op = _loads[0];
                _loads.RemoveAt(0);
                var (name, build) = _scenes[op._scene];
                var scene = new Scene(op._scene, name);
                foreach (var go in _objects.ToArray())
                {
                    if (!go._destroyed && !go._asset && go.transform._parent == null && !go._dontDestroy)
                    {
                        Lifecycle.Destroy(go);
                    }
                }
                _objects.RemoveAll(g => g._destroyed || g._asset);
                _activeScene = scene;
                Build(build);
                op._done = true;
                SceneManager.RaiseLoaded(scene);
            }
        }

        /// <summary>Runs a scene builder; the new objects get Awake/OnEnable once all of them exist, as a loaded scene's do.</summary>
        private static void Build(Action build)
        {
            var first = _objects.Count;
            _building = true;
            try
            {
                build?.Invoke();
            }
            finally
            {
                _building = false;
            }
            for (var i = first; i < _objects.Count; i++)
            {
                var go = _objects[i];
                foreach (var c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed && go.Running)
                    {
                        Lifecycle.Activate(mb);
                    }
                }
            }
        }
    }
}
