// Stand-in for Unity's GameObject: components, activation with its messages, tags, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        internal bool _dontDestroy;

        public GameObject(string name) : this(name, false)
        {
            EngineHost.Register(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _asset = asset;
            var t = new Transform();
            t._gameObject = this;
            _components.Add(t);
        }

        /// <summary>
        /// Any string is accepted. Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored. Unity only allows layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get { return (Transform)_components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t._parent)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>A live object (not an asset, not destroyed) active in the hierarchy gets messages.</summary>
        internal bool Running { get { return !_asset && !_destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            var was = Running;
            _activeSelf = value;
            Lifecycle.Changed(this, was);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            if (c is Transform t)
            {
                transform.ReplaceWith(t);
                return t;
            }
            _components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Cloner.InitSerialized(mb);
                if (Running)
                {
                    Lifecycle.Activate(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, true, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are walked and searched too. Unity's form without includeInactive
            // only returns components on active objects.
            for (var t = transform; t != null; t = t._parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> list, bool includeInactive, bool children)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (var c in _components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            if (children)
            {
                foreach (var child in transform._children)
                {
                    child.gameObject.Collect(list, includeInactive, true);
                }
            }
        }

        /// <summary>Calls the method of that name, whatever its visibility, on each MonoBehaviour here that has one (it may be none).</summary>
        public void SendMessage(string methodName, object value)
        {
            if (Running)
            {
                Lifecycle.Send(this, methodName, value);
            }
        }

        /// <summary>An active live object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var go in EngineHost.LiveObjects())
            {
                var t = go.transform;
                var i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t._parent;
                    i--;
                }
                if (i < 0 && (t == null || !name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                // An undefined tag gives null here. Unity throws for a tag that is not defined.
                if (go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
