// Stand-in for the engine's message dispatch: Awake/OnEnable/OnDisable on activation, messages found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method of that name in the type or its bases, whatever its visibility (null when none).</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (_methods.TryGetValue(key, out var found))
            {
                return found;
            }
            MethodInfo other = null;
            for (var k = type; k != null && found == null; k = k.BaseType)
            {
                foreach (var m in k.GetMethods(Flags))
                {
                    var n = m.Name == name && !m.ContainsGenericParameters ? m.GetParameters().Length : 2;
                    if (n == (withArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                    if (n < 2 && other == null)
                    {
                        other = m;
                    }
                }
            }
            found = found ?? other;
            _methods[key] = found;
            return found;
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as the engine does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = Find(mb.GetType(), name, withArg);
            if (m == null)
            {
                return false;
            }
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Every message that returns an IEnumerator is started as a coroutine, Awake
                // included; Unity does not run Awake as a coroutine.
                if (result is IEnumerator routine && !mb._destroyed)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            var found = false;
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    found |= Call(mb, name, value, value != null);
                }
            }
            return found;
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (var i = 0; i < list.Count; i++)
            {
                foreach (var child in list[i].transform._children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        /// <summary>Awake once, then OnEnable if enabled: for a behaviour whose object runs.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (EngineHost._building)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb._onEnableCalled && !mb._destroyed && mb.gameObject.Running)
            {
                mb._onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb._onEnableCalled)
            {
                mb._onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        /// <summary>After SetActive or SetParent: sends the messages if the object started or stopped running.</summary>
        internal static void Changed(GameObject go, bool wasRunning)
        {
            var now = go.Running;
            if (now != wasRunning)
            {
                SetRunning(go, now);
            }
        }

        private static void SetRunning(GameObject go, bool running)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    if (running && go.Running)
                    {
                        Activate(mb);
                    }
                    else if (!running)
                    {
                        Disable(mb);
                        Coroutine.Stop(mb, r => true);
                    }
                }
            }
            foreach (var child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf && !child._destroyed)
                {
                    SetRunning(child.gameObject, running);
                }
            }
        }

        /// <summary>Destroys now: OnDisable and OnDestroy (for awoken behaviours), children too, then detaches.</summary>
        internal static void Destroy(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.Running)
                {
                    SetRunning(go, false);
                }
                foreach (var g in Tree(go))
                {
                    foreach (var c in g._components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    g._destroyed = true;
                }
                go.transform._parent?._children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else if (!(obj is Transform))
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                Coroutine.Stop(mb, r => true);
                if (mb._awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            c._destroyed = true;
        }
    }
}
