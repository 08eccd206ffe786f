/*
 * Wraps a core point collection behind a zero-based interface. Indexer and enumerator both
 * translate each zero-based position to the core's one-based Item call and wrap the result in a
 * fresh DataPoint, so no wrappers are kept between calls.
 */
using System.Collections.Generic;
using Dratanor.PowerPoint;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class PointCollection : IPointCollection
    {
        private readonly Dratanor.PowerPoint.IPointCollection _corePointCollection;

        public PointCollection(Dratanor.PowerPoint.IPointCollection corePointCollection)
        {
            _corePointCollection = corePointCollection;
        }

        public int Count => _corePointCollection.Count;

        /// <summary>
        /// Index 0 reads core Item(1). Each access builds a new wrapper even for the same index.
        /// </summary>
        public IPoint this[int index] => new DataPoint(_corePointCollection.Item(index + 1));

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public IEnumerator<IPoint> GetEnumerator()
        {
            // Count is read from the core on every pass, so the loop bound follows the core's
            // current size.
            for (int index = 0; index < _corePointCollection.Count; index++)
            {
                Dratanor.PowerPoint.IPoint corePoint = _corePointCollection.Item(index + 1);

                yield return new DataPoint(corePoint);
            }
        }
    }
}
