/*
 * Immutable selection of one whole scatter series, identified only by its series key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

public class ScatterSeriesSelection : ISeriesSelection
{
    public ScatterSeriesSelection(SeriesKey seriesKey)
    {
        SeriesKey = seriesKey;
    }

    public SeriesKey SeriesKey { get; }
}
