using System.Collections;
using System.Collections.Generic;
using Dratanor.Excel;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Indexed view over the columns of a range; each access creates a new Column wrapper.
    /// </summary>
    internal sealed class ColumnCollection : IColumnCollection
    {
        private readonly IRangeInternal _columns;

        public ColumnCollection(IRangeInternal columns)
        {
            _columns = columns;
        }

        #region Implementation of IColumnCollection

        public int Count
        {
            get { return _columns.Count; }
        }

        public IColumn this[int index]
        {
            // The index is passed through unchanged to the wrapped range's indexer.
            get { return new Column(_columns[index]); }
        }

        #endregion

        #region Implementation of IEnumerable<IColumn>

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{IColumn}"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<IColumn> GetEnumerator()
        {
            // Count is re-read on every pass, so the loop follows the live column count of the
            // range.
            for (int i = 0; i < Count; i++)
            {
                yield return new Column(_columns[i]);
            }
        }

        #endregion
    }
}
