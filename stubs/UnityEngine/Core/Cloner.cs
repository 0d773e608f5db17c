// Stand-in for Unity's serializer as the scripts see it: serialized fields start filled, Instantiate deep-copies them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields: public or [SerializeField], not readonly or [NonSerialized], of a type the engine serializes.
    /// Fields declared in the engine's own (stand-in) types are all copied unless [NonSerialized].
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> _plain = new Dictionary<Type, bool>();
        private static readonly Func<object, object> Shallow = (Func<object, object>)Delegate.CreateDelegate(
            typeof(Func<object, object>), typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return t.Assembly == Engine || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType);
        }

        /// <summary>A game-side [Serializable] class or struct whose fields the serializer fills.</summary>
        private static bool UserData(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
                && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && t.Assembly != Engine && Serializable(t);
        }

        private static FieldInfo[] Fields(Type t)
        {
            if (_fields.TryGetValue(t, out var found))
            {
                return found;
            }
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType) && k != typeof(MonoBehaviour)
                && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Transform) && k != typeof(Object); k = k.BaseType)
            {
                foreach (var f in k.GetFields(Flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (k.Assembly == Engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            return _fields[t] = list.ToArray();
        }

        private static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>At AddComponent: null strings, arrays, lists and [Serializable] class fields filled, recursively.</summary>
        internal static void InitSerialized(object obj, int depth = 0)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == Engine)
                {
                    continue;
                }
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    v = t == typeof(string) ? ""
                        : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                        : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t)
                        : UserData(t) && !t.IsAbstract && depth < 7 ? New(t) : null;
                }
                if (v != null && UserData(v.GetType()) && depth < 7)
                {
                    InitSerialized(v, depth + 1);
                }
                f.SetValue(obj, v);
            }
        }

        private static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum)
            {
                return true;
            }
            if (!t.IsValueType)
            {
                return false;
            }
            if (!_plain.TryGetValue(t, out var plain))
            {
                _plain[t] = false;
                plain = true;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    plain &= Plain(f.FieldType);
                }
                _plain[t] = plain;
            }
            return plain;
        }

        /// <summary>A copy of a field value: references into the copied hierarchy point at the copies.</summary>
        private static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var c) ? c : o;
            }
            var t = v.GetType();
            if (v is string || v is Delegate || Plain(t) || depth > 10)
            {
                return v;
            }
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++)
                {
                    r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                }
                return r;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list)
                {
                    r.Add(Copy(e, map, depth + 1));
                }
                return r;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                {
                    r[e.Key] = Copy(e.Value, map, depth + 1);
                }
                return r;
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return v;
            }
            var copy = t.Assembly == Engine ? Shallow(v) : New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        /// <summary>Instantiate: copies the whole hierarchy of original, then gives the live copy its Awake/OnEnable.</summary>
        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation, bool worldPositionStays)
        {
            if (Object.IsDead(original))
            {
                throw new ArgumentException("Instantiate was given no object (null or destroyed) to copy.");
            }
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A copy of an Object that is neither a GameObject nor a Component keeps the
                // original's name in this stub, whereas Unity appends (Clone) to it.
                var copy = (Object)Shallow(original);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (hasPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            var asset = parent != null && parent.gameObject._asset;
            foreach (var go in Lifecycle.Tree(root))
            {
                go._asset = asset;
                if (!asset)
                {
                    EngineHost.Register(go);
                }
            }
            Lifecycle.Changed(root, false);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            var st = src.transform;
            if (st.GetType() != typeof(Transform))
            {
                var nt = (Transform)Activator.CreateInstance(st.GetType(), true);
                nt._gameObject = go;
                go.transform.ReplaceWith(nt);
            }
            var t = go.transform;
            t._localPosition = st._localPosition;
            t._localRotation = st._localRotation;
            map[st] = t;
            for (var i = 1; i < src._components.Count; i++)
            {
                var c = src._components[i];
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = go;
                go._components.Add(nc);
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).enabled = b.enabled;
                }
                map[c] = nc;
            }
            foreach (var child in st._children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform._parent = t;
                t._children.Add(cc.transform);
            }
            return go;
        }
    }
}
