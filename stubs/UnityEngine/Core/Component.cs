// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the GameObject's members, enabled, coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        /// <summary>
        /// Any string is compared as given, so an undefined tag just compares unequal; Unity
        /// reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return _gameObject.tag == tag; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour mb && !_destroyed && _gameObject.Running)
                {
                    if (value)
                    {
                        Lifecycle.Activate(mb);
                    }
                    else
                    {
                        Lifecycle.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnableCalled;

        /// <summary>Runs the routine's first step now; null (with an error) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Lifecycle.Find(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("StartCoroutine: " + GetType().Name + " has no routine named " + methodName);
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(this, c => c._methodName == methodName);
        }
    }
}
