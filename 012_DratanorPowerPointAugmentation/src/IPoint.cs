/*
 * A chart data point exposes only its format; points come in an int-indexed, countable, enumerable
 * collection.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IPoint
    {
        IChartFormat Format { get; }
    }

    public interface IPointCollection : IEnumerable<IPoint>
    {
        int Count { get; }
        IPoint this[int index] { get; }
    }
}
