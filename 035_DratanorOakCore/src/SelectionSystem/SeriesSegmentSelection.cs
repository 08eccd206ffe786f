/*
 * Immutable selection of one segment, the part of a series at a single category, given by the
 * series key and the category key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

public class SeriesSegmentSelection : ISeriesSelection
{
    public SeriesSegmentSelection(SeriesKey seriesKey, StructureDimensionKey categoryKey)
    {
        SeriesKey = seriesKey;
        CategoryKey = categoryKey;
    }

    public StructureDimensionKey CategoryKey { get; }
    public SeriesKey SeriesKey { get; }
}
