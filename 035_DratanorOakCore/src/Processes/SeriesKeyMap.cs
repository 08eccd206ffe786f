/*
 * Maps series keys to series indices and back, in both directions. The two directions are filled
 * independently, and the first mapping for a key or an index wins. For example, after Add(A, 0)
 * and Add(B, 0), both A and B map to 0, but index 0 maps back only to A.
 */
using Dratanor.Oak.Core.Modification;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Processes
{
    public class SeriesKeyMap
    {
        /// <summary>
        /// Both indexers throw a KeyNotFoundException when the key or index is absent. TryGetByKey
        /// avoids that exception for key lookups.
        /// </summary>
        public int this[SeriesKey key] => _map[key];
        public SeriesKey this[int index] => _reverseMap[index];

        public void Add(SeriesKey key, int index)
        {
            if (!_map.ContainsKey(key))
            {
                _map.Add(key, index);
            }
            if (!_reverseMap.ContainsKey(index))
            {
                _reverseMap.Add(index, key);
            }
        }

        public bool TryGetByKey(SeriesKey key, out int index)
        {
            return _map.TryGetValue(key, out index);
        }

        private readonly Dictionary<SeriesKey, int> _map = new Dictionary<SeriesKey, int>();
        private readonly Dictionary<int, SeriesKey> _reverseMap = new Dictionary<int, SeriesKey>();
    }
}
