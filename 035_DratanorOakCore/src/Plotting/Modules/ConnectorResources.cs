using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Plotting.Modules;

/// <summary>
/// The stacks that connectors run between: per category, its arranged segments and the value its
/// stack starts from (Offset) and its sum line ends at.
/// </summary>
public static class ConnectorResources
{
    public sealed record Category(int CategoryIndex, double Offset, double SumLineValue, ImmutableArray<SeriesValue> Values);

    public sealed record SeriesValue(int SeriesIndex, double? Value, Rectangle Bounds);

    /// <summary>
    /// Waterfall stacks float on their offset, and their sum line is the running total.
    /// </summary>
    public static ImmutableArray<Category> GetAsCategories(IValuePointContainer<BarPoint> valuePoints, ImmutableArray<WaterfallCategory> categories) =>
        GetAsCategories(valuePoints, categories.Select(x => (x.Index, x.Offset, x.SumLineValue)));

    /// <summary>
    /// Ordinary stacks stand on zero, and their sum line is the net of their values.
    /// </summary>
    public static ImmutableArray<Category> GetAsCategories(IValuePointContainer<BarPoint> valuePoints, ImmutableArray<PlotRendering.Category> categories) =>
        GetAsCategories(valuePoints, categories.Select(x => (x.Index, 0d, x.CalculateNetValue())));

    private static ImmutableArray<Category> GetAsCategories(IValuePointContainer<BarPoint> valuePoints, IEnumerable<(int Index, double Offset, double SumLineValue)> categories)
    {
        var points = valuePoints.Categories.ToDictionary(x => x.CategoryIndex, x => x.Values);
        return categories
            .Select(x => new Category(
                x.Index,
                x.Offset,
                x.SumLineValue,
                points.TryGetValue(x.Index, out var values)
                    ? values.Select(v => new SeriesValue(v.SeriesIndex, v.Value, v.Bounds)).ToImmutableArray()
                    : ImmutableArray<SeriesValue>.Empty))
            .ToImmutableArray();
    }
}
