using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Library.Collections
{
    /// <summary>
    /// A dictionary that holds at most a given number of entries: setting one more drops the entry
    /// set longest ago. Setting a key again replaces its value and makes it the newest.
    /// </summary>
    public sealed class CappedDictionary<TKey, TValue>
    {
        private readonly int _capacity;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _entries = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _order = new LinkedList<KeyValuePair<TKey, TValue>>();

        public CappedDictionary(int capacity)
        {
            _capacity = capacity;
        }

        public void Set(ImmutableArray<(TKey Key, TValue Value)> entries)
        {
            foreach (var (key, value) in entries)
            {
                if (_entries.TryGetValue(key, out var existing))
                {
                    _order.Remove(existing);
                }

                _entries[key] = _order.AddLast(new KeyValuePair<TKey, TValue>(key, value));

                if (_order.Count > _capacity)
                {
                    _entries.Remove(_order.First.Value.Key);
                    _order.RemoveFirst();
                }
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (_entries.TryGetValue(key, out var node))
            {
                value = node.Value.Value;
                return true;
            }

            value = default(TValue);
            return false;
        }
    }
}
