/*
 * Immutable selection of one whole series, identified only by its series key.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SelectionSystem;

public class SingleSeriesSelection : ISeriesSelection
{
    public SingleSeriesSelection(SeriesKey seriesKey)
    {
        SeriesKey = seriesKey;
    }

    public SeriesKey SeriesKey { get; }
}
