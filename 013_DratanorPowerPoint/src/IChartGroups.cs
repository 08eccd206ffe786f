/*
 * Enumerates chart groups and fetches one by integer index.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint {
    public interface IChartGroups : IEnumerable<IChartGroup> {
        int Count { get; }

        IChartGroup Item(int index);
    }
}
