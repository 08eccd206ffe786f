/*
 * Presents a core series collection as a zero-based read-only list, wrapping each core series in a
 * new Series on every access, so two reads of one index give distinct wrappers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Default implementation of <see cref="ISeriesCollection"/>.
    /// </summary>
    internal sealed class SeriesCollection : ISeriesCollection
    {
        /// <summary>
        /// Creates a new object.
        /// </summary>
        /// <param name="coreSeriesCollection"> Series. </param>
        public SeriesCollection(PowerPoint.ISeriesCollection coreSeriesCollection)
        {
            _coreSeriesCollection = coreSeriesCollection;
        }

        /// <inheritdoc />
        public int Count => _coreSeriesCollection.Count;

        /// <inheritdoc />
        public ISeries this[int index] => new Series(_coreSeriesCollection.Item(index + 1));

        /// <summary>
        /// The non-generic enumerator delegates to the generic one, so both yield the same sequence
        /// of fresh wrappers.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        public IEnumerator<ISeries> GetEnumerator()
        {
            // Enumeration follows the core collection's own order, while the indexer adds 1 to
            // reach the core's 1-based Item, so this[0] reads core item 1.
            return _coreSeriesCollection.Select(x => new Series(x)).GetEnumerator();
        }
        #region Fields and Private

        private readonly PowerPoint.ISeriesCollection _coreSeriesCollection;

        #endregion
    }
}
