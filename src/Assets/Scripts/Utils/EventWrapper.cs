/*
 * Holds a value whose setter pushes every new value first to ValueChanged subscribers, then to an
 * optional save callback.
 */
using System;

namespace Assets.Scripts.Utils
{
    public class EventWrapper<T>
    {
        public event Action<T> ValueChanged = delegate { };

        private T _value;
        /// <summary>
        /// Starts as an empty delegate so the setter can always invoke it when the one-argument
        /// constructor is used.
        /// </summary>
        private Action<T> _saved = delegate { };

        public EventWrapper(T value, Action<T> saved)
        {
            _value = value;
            _saved = saved;
        }

        public EventWrapper(T value)
        {
            _value = value;
        }

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                // Fires on every assignment, even when the new value equals the old one.
                ValueChanged(_value);
                _saved(_value);
            }
        }
    }
}
