// Stand-in for MarkLight's one-way field bindings and value conversion. A template attribute
// "{Path}" reads a field or property path from the view that owns the element, "{#Item.Path}" from
// the List item of the copy it is in, "{@Dictionary.Key}" from the resource dictionary; a leading
// "!" negates a bool. Text is converted to the target field's type.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace MarkLight
{
    internal sealed class Binding
    {
        internal readonly bool Resource;
        private readonly View _target;
        private readonly FieldInfo _field;
        private readonly View _owner;
        private readonly object _item;
        private readonly bool _fromItem;
        private readonly bool _negate;
        private readonly string[] _path;
        private object _last;
        private bool _synced;
        private bool _warned;

        internal Binding(View target, FieldInfo field, View owner, object item, string expression)
        {
            _target = target;
            _field = field;
            _owner = owner;
            _item = item;
            _negate = expression.StartsWith("!");
            expression = expression.TrimStart('!');
            Resource = expression.StartsWith("@");
            _fromItem = expression.StartsWith("#");
            if (Resource)
            {
                var dot = expression.IndexOf('.');
                _path = new[] { expression.Substring(1, dot - 1), expression.Substring(dot + 1) };
                return;
            }
            _path = expression.TrimStart('#').Split('.');
            if (_fromItem)
            {
                _path = _path.AsSpan(1).ToArray();
            }
            else
            {
                // An observable source updates the target at once; the rest is polled each frame.
                var source = ViewPresenter.FindMember(owner.GetType(), _path[0]) as FieldInfo;
                var observable = _path.Length == 1 && source != null ? source.GetValue(owner) as ViewField : null;
                if (observable != null)
                {
                    observable.Changed += () => Sync(false);
                }
            }
        }

        internal bool Dead
        {
            get { return _target == null || _target.Removed || (!Resource && !_fromItem && _owner == null); }
        }

        /// <summary>
        /// Sets the target from the source when the source changed since the last sync, or always.
        /// </summary>
        internal void Sync(bool always)
        {
            if (Dead)
            {
                return;
            }
            var value = Read();
            if (!always && _synced && Equals(value, _last))
            {
                return;
            }
            _synced = true;
            _last = value;
            ViewPresenter.SetField(_target, _field, value);
        }

        private object Read()
        {
            object value;
            if (Resource)
            {
                value = ResourceDictionary.GetValue(_path[0], _path[1]);
            }
            else
            {
                value = _fromItem ? _item : _owner;
                foreach (var name in _path)
                {
                    if (value == null)
                    {
                        break;
                    }
                    var member = ViewPresenter.FindMember(value.GetType(), name);
                    if (member == null && !_warned)
                    {
                        _warned = true;
                        Debug.LogWarning(value.GetType().Name + " has no member " + name + " to bind");
                    }
                    value = member is FieldInfo ? ((FieldInfo)member).GetValue(value)
                        : member is PropertyInfo ? ((PropertyInfo)member).GetValue(value) : null;
                    var observable = value as ViewField;
                    if (observable != null)
                    {
                        value = observable.ObjectValue;
                    }
                }
            }
            return _negate ? !(bool)ConvertTo(value, typeof(bool)) : value;
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(Color))
            {
                return ParseColor(text);
            }
            if (type == typeof(ElementSize))
            {
                return ElementSize.Parse(text);
            }
            if (type == typeof(ElementMargin))
            {
                return ElementMargin.Parse(text);
            }
            if (type == typeof(SpriteAsset))
            {
                return new SpriteAsset(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "#RRGGBB", "#RRGGBBAA" or one of White, Black, Clear, Red, Green, Blue, Yellow, Gray.
        /// </summary>
        private static Color ParseColor(string text)
        {
            if (text.StartsWith("#"))
            {
                var hex = text.Substring(1);
                Func<int, float> channel = i => i < hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
                return new Color(channel(0), channel(2), channel(4), channel(6));
            }
            switch (text.ToLowerInvariant())
            {
                case "white": return new Color(1, 1, 1, 1);
                case "black": return new Color(0, 0, 0, 1);
                case "clear": return new Color(0, 0, 0, 0);
                case "red": return new Color(1, 0, 0, 1);
                case "green": return new Color(0, 1, 0, 1);
                case "blue": return new Color(0, 0, 1, 1);
                case "yellow": return new Color(1, 0.92f, 0.016f, 1);
                case "gray": return new Color(0.5f, 0.5f, 0.5f, 1);
                default: throw new FormatException("Unknown color " + text);
            }
        }
    }
}
