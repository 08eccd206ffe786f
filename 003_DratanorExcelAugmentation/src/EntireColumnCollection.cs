/*
 * Presents a multi-column range as an indexed, enumerable set of EntireColumn wrappers, taking the
 * count and each item from the wrapped range.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class EntireColumnCollection : IEntireColumnCollection
    {
        private readonly IRangeInternal _entireColumns;

        public EntireColumnCollection(IRangeInternal entireColumns)
        {
            _entireColumns = entireColumns;
        }

        #region Implementation of IEntireColumnCollection

        public int Count
        {
            get { return _entireColumns.Count; }
        }

        /// <summary>
        /// Builds a new wrapper on each access; the enumerator passes 0 through Count - 1 to this
        /// same range indexer.
        /// </summary>
        public IEntireColumn this[int index]
        {
            get
            {
                return new EntireColumn(_entireColumns[index]);
            }
        }

        #endregion

        #region Implementation of IEnumerable<IEntireColumn>

        /// <summary>
        /// Non-generic enumeration goes through the generic iterator below.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{IEntireColumn}"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<IEntireColumn> GetEnumerator()
        {
            // Count is read again on each pass, so the loop follows the range's current count, and
            // wrappers are made only as the caller moves forward.
            for (int i = 0; i < Count; i++)
            {
                yield return new EntireColumn(_entireColumns[i]);
            }
        }

        #endregion
    }
}
