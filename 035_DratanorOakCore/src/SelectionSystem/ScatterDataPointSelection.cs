/*
 * Immutable selection of one data point within a scatter series, identified by the series key and
 * the data point's structure dimension key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

public class ScatterDataPointSelection : ISeriesSelection
{
    public ScatterDataPointSelection(SeriesKey seriesKey, StructureDimensionKey dataPointKey)
    {
        SeriesKey = seriesKey;
        DataPointKey = dataPointKey;
    }

    public StructureDimensionKey DataPointKey { get; }
    public SeriesKey SeriesKey { get; }
}
