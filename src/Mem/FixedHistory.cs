/*
 * A history that keeps at most the given number of entries: Save adds one and drops the oldest
 * when full, Restore steps back one, and Current is the latest entry, or the default when empty.
 */
using System.Collections.Generic;

namespace Mem
{
    public class FixedHistory<T>
    {
        private readonly int _capacity;
        private readonly List<T> _entries = new List<T>();

        public FixedHistory(int capacity)
        {
            _capacity = capacity;
        }

        public T Current
        {
            get { return _entries.Count > 0 ? _entries[_entries.Count - 1] : default(T); }
        }

        public void Save(T entry)
        {
            _entries.Add(entry);
            if (_entries.Count > _capacity)
            {
                _entries.RemoveAt(0);
            }
        }

        public void Restore()
        {
            if (_entries.Count > 0)
            {
                _entries.RemoveAt(_entries.Count - 1);
            }
        }
    }
}
