/*
 * Wraps a ValuePointContainer of bar points and keeps a dictionary from (category, series) to
 * point alongside it. The dictionary lets a waterfall segment's point be found by key, while
 * ordering, categories, series and the arrange map all come from the inner container.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class WaterfallValuePointContainer : IValuePointContainer<BarPoint>
{
    private readonly Dictionary<WaterfallSegmentKey, BarPoint> _cache = new();
    private readonly ValuePointContainer<BarPoint> _inner;

    public WaterfallValuePointContainer(ValuePointOrderingMode orderingMode = ValuePointOrderingMode.Category)
    {
        _inner = new ValuePointContainer<BarPoint>(orderingMode);
    }

    public IPlotArrangeMap ArrangeMap => _inner.ArrangeMap;

    public IEnumerable<CategoryData<BarPoint>> Categories => _inner.Categories;
    public IEnumerable<SeriesData<BarPoint>> Series => _inner.Series;

    /// <summary>
    /// Adding the same category and series twice replaces the cached point, but the inner container
    /// still receives both points.
    /// </summary>
    public void Add(StructureDimensionKey categoryKey, SeriesKey seriesKey, BarPoint valuePoint)
    {
        var key = new WaterfallSegmentKey(categoryKey, seriesKey);
        _cache[key] = valuePoint;
        _inner.Add(valuePoint);
    }

    public void ApplyLabelMapChange(Func<IPlotArrangeMap, IPlotArrangeMap> change) => _inner.ApplyLabelMapChange(change);

    /// <summary>
    /// Reads only the dictionary and returns false when no point was added for that pair.
    /// </summary>
    public bool TryGetByKey(StructureDimensionKey categoryKey, SeriesKey seriesKey, [NotNullWhen(true)] out BarPoint point)
    {
        var key = new WaterfallSegmentKey(categoryKey, seriesKey);
        return _cache.TryGetValue(key, out point!);
    }
}
