/*
 * Keeps a one-to-one mapping between keys and values in two dictionaries, one per direction, so
 * either side can be looked up. Add, RemoveByKey and RemoveByValue change both maps together so
 * each pair stays present in both. Keys and values must each be unique, since each serves as a
 * dictionary key. Values comes from the reverse map's keys.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Library.Collections
{
    public class TwoWayDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> _reverseDictionary = new Dictionary<TValue, TKey>();

        public int Count => _dictionary.Count;
        public IEnumerable<TKey> Keys => _dictionary.Keys;
        public IEnumerable<TValue> Values => _reverseDictionary.Keys;

        public TKey this[TValue value] => _reverseDictionary[value];
        public TValue this[TKey key] => _dictionary[key];

        public void Add(TKey key, TValue value)
        {
            _dictionary.Add(key, value);
            try
            {
                // Adding to the reverse map fails on a duplicate value; removing the forward entry
                // then undoes the first Add, keeping both maps matched.
                _reverseDictionary.Add(value, key);
            }
            catch
            {
                _dictionary.Remove(key);
                throw;
            }
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public TValue GetValueForKey(TKey key)
        {
            // Returns default(TValue) instead of throwing when the key is absent.
            return _dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public ImmutableDictionary<TKey, TValue> PrimaryToImmutableDictionary()
        {
            return _dictionary.ToImmutableDictionary();
        }

        public bool RemoveByKey(TKey key)
        {
            // The value is read before removal because the reverse entry is keyed by it; a missing
            // key throws KeyNotFoundException here.
            TValue value = _dictionary[key];
            bool first = _dictionary.Remove(key);
            bool second = _reverseDictionary.Remove(value);
            return first && second;
        }

        public bool RemoveByValue(TValue value)
        {
            TKey key = _reverseDictionary[value];
            bool first = _dictionary.Remove(key);
            bool second = _reverseDictionary.Remove(value);
            return first && second;
        }

        public ImmutableDictionary<TValue, TKey> SecondaryToImmutableDictionary()
        {
            return _reverseDictionary.ToImmutableDictionary();
        }

        public bool TryGetByKey(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public bool TryGetByValue(TValue value, out TKey key)
        {
            return _reverseDictionary.TryGetValue(value, out key);
        }
    }
}
