/*
 * Keeps values in keyed groups and hands each stored value out at most once. Get returns the first
 * value in a group whose index is not yet in _restricted and records that index; nothing in the
 * class removes indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class ObjectPool<K, V> : IPool<K, V>
    {
        private readonly Dictionary<K, List<V>> _pool;
        private readonly Dictionary<K, List<int>> _restricted;


        /// <summary>
        /// Uses the given dictionary itself, so later Add calls also change the caller's
        /// dictionary.
        /// </summary>
        public ObjectPool(Dictionary<K, List<V>> pool)
        {
            _pool = pool;
            _restricted = new Dictionary<K, List<int>>();
        }

        public ObjectPool()
        {
            _pool = new Dictionary<K, List<V>>();
            _restricted = new Dictionary<K, List<int>>();
        }

        public virtual V Get(K group)
        {
            if (group == null || !_pool.ContainsKey(group))
            {
                return default(V);
            }

            if (!_restricted.ContainsKey(group))
            {
                _restricted.Add(group, new List<int>());
            }
            // Example: with three items and indices 0 and 2 already taken, this returns item 1 and
            // marks it; the next call returns default.
            for (var i = 0; i < _pool[group].Count; i++)
            {
                if (_restricted[group].Contains(i))
                {
                    continue;
                }
                _restricted[group].Add(i);
                return _pool[group][i];
            }
            return default(V);
        }

        public virtual bool Add(K group, V value)
        {
            if (!_pool.ContainsKey(group))
            {
                _pool.Add(group, new List<V>());
            }

            _pool[group].Add(value);
            return true;
        }

        /// <summary>
        /// Counts groups, not items.
        /// </summary>
        public virtual int Size()
        {
            return _pool.Count;
        }

        public virtual int GroupSize(K group)
        {
            return _pool.ContainsKey(group) ? _pool[group].Count : -1;
        }
    }
}
