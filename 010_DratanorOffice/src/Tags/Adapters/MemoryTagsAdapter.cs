/*
 * Keeps each tag's bytes in an in-memory dictionary keyed by name, and Set replaces any earlier
 * value for that key.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Tags.Adapters
{
    public class MemoryTagsAdapter : ITagsAdapter
    {
        private readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();

        /// <summary>
        /// A list copy, so callers can iterate it while Set adds keys.
        /// </summary>
        public IEnumerable<string> Keys { get { return _cache.Keys.ToList(); } }

        public byte[] Get(string key)
        {
            return _cache[key];
        }

        public void Set(string key, byte[] data)
        {
            _cache[key] = data;
        }
    }
}
