/*
 * Presents a multi-row range as an indexed, enumerable set of EntireRow wrappers, taking the count
 * and each item from the wrapped range.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Excel;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class EntireRowCollection : IEntireRowCollection
    {
        private readonly IRangeInternal _entireRows;

        public EntireRowCollection(IRangeInternal entireRows)
        {
            _entireRows = entireRows;
        }

        #region Implementation of IEntireRowCollection

        public int Count
        {
            get { return _entireRows.Count; }
        }

        /// <summary>
        /// Builds a new wrapper on each access; the enumerator passes 0 through Count - 1 to this
        /// same range indexer.
        /// </summary>
        public IEntireRow this[int index]
        {
            get
            {
                return new EntireRow(_entireRows[index]);
            }
        }

        #endregion

        #region Implementation of IEnumerable<IEntireRow>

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
        /// A <see cref="IEnumerator{IEntireRow}"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<IEntireRow> GetEnumerator()
        {
            // Count is read again on each pass, so the loop follows the range's current count, and
            // wrappers are made only as the caller moves forward.
            for (int i = 0; i < Count; i++)
            {
                yield return new EntireRow(_entireRows[i]);
            }
        }

        #endregion
    }
}
