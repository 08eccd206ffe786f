/*
 * Enumerable chart groups with a count and access to one group by index.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartGroups : IEnumerable<IChartGroup>
    {
        int Count { get; }

        IChartGroup Item(int index);
    }
}
