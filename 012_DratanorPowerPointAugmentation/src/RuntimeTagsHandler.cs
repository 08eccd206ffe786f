/*
 * Keeps tags in memory as an ordered list of name-value pairs instead of on a PowerPoint object.
 * Names are upper-cased on add, delete and lookup by name, so 'color' and 'Color' address the same
 * tag, and every lookup is a linear scan.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class RuntimeTagsHandler : ITags
    {
        #region Fields

        private readonly List<TagEntry> _entries = new List<TagEntry>();

        #endregion Fields

        #region Properties

        public int Count => _entries.Count;

        #endregion Properties

        #region ITags Implementation

        public void Add(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // ToUpper uses the current culture. An overwrite keeps the entry's position, so
            // index-based reads stay stable.
            name = name.ToUpper();

            int index = this.IndexOf(name);
            TagEntry entry = new TagEntry(name, value);

            if (index == -1)
            {
                // Add a new item.
                _entries.Add(entry);
            }
            else
            {
                // Overwrite the old entry.
                _entries[index] = entry;
            }
        }

        public void DeleteByName(string name)
        {
            name = name.ToUpper();

            int index = this.IndexOf(name);
            if (index == -1)
                return;

            _entries.RemoveAt(index);
        }

        /// <summary>
        /// zIndex is a zero-based position in insertion order; an out-of-range value throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public string GetNameByIndex(int zIndex)
        {
            return _entries[zIndex].Name;
        }

        public string GetValueByIndex(int zIndex)
        {
            return _entries[zIndex].Value;
        }

        public string GetValueByName(string name)
        {
            name = name.ToUpper();

            int index = this.IndexOf(name);
            // A missing tag reads as an empty string, not null; TagsExtensions.ReadBytes treats
            // that as absent.
            if (index == -1)
                return string.Empty;

            return _entries[index].Value;
        }

        public IObservable<string> ObserveTag(string name)
        {
            throw new NotSupportedException();
        }

        #endregion ITags Implementation

        #region Private Methods and Functions

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so callers pass the already upper-cased
        /// name.
        /// </summary>
        private int IndexOf(string name)
        {
            for (int i = 0; i < _entries.Count; i++)
            {
                if (_entries[i].Name.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion Private Methods and Functions

        #region Private Data Members

        /// <summary>
        /// Immutable pair; a null name is rejected, while a null value is stored as given.
        /// </summary>
        private struct TagEntry
        {
            public TagEntry(string name, string value)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                Value = value;
            }

            internal string Name { get; }
            internal string Value { get; }
        }

        #endregion Private Data Members
    }
}
