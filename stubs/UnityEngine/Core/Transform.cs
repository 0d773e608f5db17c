// Stand-in for Unity's Transform and RectTransform: a parent/child tree with local and world poses (no scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var inParent = _localPosition + _localRotation * p;
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
        }

        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Under an asset (a prefab) the object becomes an asset too; activation changes send their messages.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            var was = gameObject.Running;
            var pos = position;
            var rot = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (parent != null && parent.gameObject._asset && !gameObject._asset)
            {
                foreach (var go in Lifecycle.Tree(gameObject))
                {
                    go._asset = true;
                }
            }
            Lifecycle.Changed(gameObject, was);
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here; Unity
            // throws its own out-of-bounds exception.
            return _children[index];
        }

        /// <summary>A child (active or not) by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t._children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(_children).GetEnumerator();
        }

        /// <summary>Puts t (a RectTransform added by AddComponent) in this one's place.</summary>
        internal void ReplaceWith(Transform t)
        {
            t._parent = _parent;
            t._children = _children;
            t._localPosition = _localPosition;
            t._localRotation = _localRotation;
            foreach (var c in _children)
            {
                c._parent = t;
            }
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = t;
            }
            gameObject._components[0] = t;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {

        public Vector2 anchoredPosition
        {
            // This is just the local x and y; in Unity it is the pivot's offset from the anchor
            // reference point, which need not equal localPosition.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
