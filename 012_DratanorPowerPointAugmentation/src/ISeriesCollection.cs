/*
 * Countable, int-indexed, enumerable set of chart series.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISeriesCollection : IEnumerable<ISeries>
    {
        int Count { get; }
        ISeries this[int index] { get; }
    }
}
