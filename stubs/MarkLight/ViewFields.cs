// Stand-in for MarkLight's view field types: the observable fields (_bool, _int, _string, ...)
// that notify their bindings when Value changes, the value types they carry (ElementSize,
// ElementMargin, SpriteAsset), ObservableList, ViewAction (a template-bound event) and MapTo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace MarkLight
{
    /// <summary>
    /// An observable field: setting a different Value raises Changed, which keeps the bindings
    /// that read it current.
    /// </summary>
    [Serializable]
    public abstract class ViewField
    {
        internal event Action Changed;

        public abstract object ObjectValue { get; set; }

        internal abstract Type ValueType { get; }

        protected void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }
    }

    [Serializable]
    public class ViewField<T> : ViewField
    {
        private T _value;

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                RaiseChanged();
            }
        }

        public override object ObjectValue
        {
            get { return _value; }
            set { Value = (T)value; }
        }

        internal override Type ValueType
        {
            get { return typeof(T); }
        }

        public static implicit operator T(ViewField<T> field)
        {
            return field.Value;
        }

        public override string ToString()
        {
            return Convert.ToString(_value, CultureInfo.InvariantCulture);
        }
    }

    [Serializable] public class _bool : ViewField<bool> { }
    [Serializable] public class _int : ViewField<int> { }
    [Serializable] public class _string : ViewField<string> { }
    [Serializable] public class _object : ViewField<object> { }
    [Serializable] public class _Color : ViewField<Color> { }
    [Serializable] public class _ElementSize : ViewField<ElementSize> { }
    [Serializable] public class _ElementMargin : ViewField<ElementMargin> { }
    [Serializable] public class _SpriteAsset : ViewField<SpriteAsset> { }

    /// <summary>
    /// A length written in a template: "40" or "40px" in pixels, "50%" relative. Nothing reads
    /// the length, so only its form is checked.
    /// </summary>
    public class ElementSize
    {
        internal static ElementSize Parse(string text)
        {
            float.Parse(text.Trim().TrimEnd('%').Replace("px", ""), CultureInfo.InvariantCulture);
            return new ElementSize();
        }
    }

    /// <summary>
    /// Four sides written in a template as "all", "horizontal,vertical" or "left,top,right,bottom".
    /// Nothing reads the sides, so only their form is checked.
    /// </summary>
    public class ElementMargin
    {
        internal static ElementMargin Parse(string text)
        {
            var parts = text.Split(',');
            for (var i = 0; i < 4; i++)
            {
                ElementSize.Parse(parts[i % parts.Length]);
            }
            return new ElementMargin();
        }
    }

    /// <summary>
    /// A sprite named by its path. The art is blank, so the path is all there is.
    /// </summary>
    public class SpriteAsset
    {
        public string Path;

        public SpriteAsset(string path)
        {
            Path = path;
        }

        public override string ToString()
        {
            return Path;
        }
    }

    /// <summary>
    /// The list side a List view binds to; Changed is raised on every change of the list.
    /// </summary>
    public abstract class ObservableList : IEnumerable
    {
        internal event Action Changed;

        protected void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        public abstract IEnumerator GetEnumerator();
    }

    public class ObservableList<T> : ObservableList, IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public void Add(T item)
        {
            _items.Add(item);
            RaiseChanged();
        }

        /// <summary>
        /// Tells the bound lists that the item's own fields changed.
        /// </summary>
        public void ItemModified(T item)
        {
            RaiseChanged();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// An event a template binds to methods of the view that owns the element; each method takes
    /// nothing or the view that raises the action.
    /// </summary>
    [Serializable]
    public class ViewAction
    {
        internal View Sender;
        private readonly List<KeyValuePair<object, MethodInfo>> _handlers = new List<KeyValuePair<object, MethodInfo>>();

        internal void Add(object target, MethodInfo method)
        {
            _handlers.Add(new KeyValuePair<object, MethodInfo>(target, method));
        }

        public void Trigger()
        {
            foreach (var handler in _handlers.ToArray())
            {
                var args = handler.Value.GetParameters().Length == 0 ? null : new object[] { Sender };
                handler.Value.Invoke(handler.Key, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    /// <summary>
    /// Makes a view field the same field as the one named "ChildId.Field" in the view's template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MapToAttribute : Attribute
    {
        public MapToAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
