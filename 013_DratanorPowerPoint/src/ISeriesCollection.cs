/*
 * Series can be enumerated and counted, and a single series is fetched by index through Item.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    public interface ISeriesCollection : IEnumerable<ISeries>
    {
        int Count { get; }
        ISeries Item(int index);
    }
}
