/*
 * Turns a list of series selections into one entry per series, with the category keys that entry
 * covers. GetInfo expands each selection, including nested composites, through GetSeriesInfo into
 * (series, key) pairs. It then groups the pairs by series and drops duplicate keys. A series is
 * flagged as covering all categories when its count of distinct keys equals the plot's category
 * count.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.SelectionSystem;

public class CompositeSeriesSelection2 : ISeriesSelection
{
    public static CompositeSeriesSelection2 Create(params ImmutableArray<ISeriesSelection> selections) => new(selections);

    private CompositeSeriesSelection2(ImmutableArray<ISeriesSelection> selections)
    {
        Selections = selections;
    }

    public ImmutableArray<ISeriesSelection> Selections { get; }

    /// <summary>
    /// Collects the data point keys from the scatter settings of every SeriesResult whose key
    /// matches. Results of other types, or with non-scatter settings, add nothing.
    /// </summary>
    private static IEnumerable<StructureDimensionKey> GetScatterDataPointKeys(SeriesKey seriesKey, ImmutableArray<ISeriesResult> seriesResults) =>
        seriesResults.OfType<SeriesResult>()
        .Where(x => x.Key == seriesKey).Select(x => x.Series.Settings)
        .OfType<ScatterPlotSeriesSettings>()
        .SelectMany(x => x.DataPoints)
        .Select(x => x.DataPointKey);

    /// <summary>
    /// Expands one selection into (series, key) pairs. Single and multi series selections cover
    /// every plot category, a nested composite recurses, and any other selection type yields no
    /// pairs.
    /// </summary>
    private static IEnumerable<SeriesInfo> GetSeriesInfo(ISeriesSelection seriesSelection, ImmutableArray<StructureDimensionKey> catgoryKeys, ImmutableArray<ISeriesResult> seriesResults) => seriesSelection switch
    {
        SeriesSegmentSelection x => [new(x.SeriesKey, x.CategoryKey)],
        ScatterDataPointSelection x => [new(x.SeriesKey, x.DataPointKey)],
        ScatterSeriesSelection x => GetScatterDataPointKeys(x.SeriesKey, seriesResults).Select(k => new SeriesInfo(x.SeriesKey, k)),
        SingleSeriesSelection x => catgoryKeys.Select(k => new SeriesInfo(x.SeriesKey, k)),
        MultiSeriesSelection x => x.Selections.SelectMany(s => catgoryKeys.Select(c => new SeriesInfo(s, c))),
        CompositeSeriesSelection2 x => x.Selections.SelectMany(s => GetSeriesInfo(s, catgoryKeys, seriesResults)),
        _ => [],
    };

    public ImmutableArray<SeriesSelectionInfo> GetInfo(PlotSelectionResult plotSelectionResult)
    {
        var categoryKeys = plotSelectionResult.Categories.Select(x => x.StructureKey).ToImmutableArray();

        return
            Selections
            .SelectMany(s => GetSeriesInfo(s, categoryKeys, plotSelectionResult.Series))
            .GroupBy(x => x.Key)
            .Select(x => (x.Key, x.Select(y => y.CategoryKey).Distinct().ToImmutableArray()))
            .Select(x => new SeriesSelectionInfo(x.Key, x.Item2, x.Item2.Length == categoryKeys.Length))
            .ToImmutableArray();

    }

    public record SeriesInfo(SeriesKey Key, StructureDimensionKey CategoryKey);
    public record SeriesSelectionInfo(SeriesKey Key, ImmutableArray<StructureDimensionKey> CategoryKeys, bool AllCategories);
}
