/*
 * Turns a numeric text value into an index relative to the first plot category: in the first
 * category the series shows IndexValue, and in every later category its value is scaled against
 * the same series' value in the first category. ResolveValue resolves the underlying chained
 * value, and ResolveContent keeps it only when it is a single number run. CalculateValue then uses
 * Trail to find the enclosing series, category and category collection, and SeriesInCategory to
 * find the matching series in the first category, before Calculate applies the ratio. Paths
 * outside that series-in-category structure pass the chained value through unchanged.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Linq;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public class IndexedSeriesPropertyValue : ISyntaxPropertyValue<Text>
{
    public IndexedSeriesPropertyValue(double indexValue)
    {
        IndexValue = indexValue;
    }

    public double IndexValue { get; }

    private double Calculate(
        double currentValue,
        double firstValue)
    {
        // A first value at or near zero yields 0 instead of a division by it. For example,
        // IndexValue 100, current 30 and first 20 gives 100 * 30 / 20 = 150.
        if (firstValue.IsCloseTo(0.0))
        {
            return 0.0;
        }
        return IndexValue * currentValue / firstValue;
    }

    private Text CalculateValue(
        NumberRun currentValue,
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxCalculationResultCollection calculations)
    {
        // When the path is not inside a series within a category that has a parent, no index
        // applies and the underlying value is returned as is.
        var trail = Trail(chainedProperty.Path);
        if (trail == null)
        {
            return chainedProperty.ResolveValue(ambientContext, calculations);
        }
        var (categoryCollection, currentCategory, currentSeries) = trail.Value;

        // The first category under the collection is the baseline. First throws if the collection
        // has no category children.
        var firstCategory = categoryCollection
            .GetDirectDescendents<PlotCategoryAnnotation>()
            .First();

        // Categories are matched by StructureDimensionKey rather than by reference. The baseline
        // category always shows exactly IndexValue, keeping the current value's composite format.
        var isSameCategory = currentCategory.Annotation.StructureDimensionKey == firstCategory.Annotation.StructureDimensionKey;

        if (isSameCategory)
        {
            return Text.FromInline(
                new NumberRun(
                    new Dratanor.Data.Infrastructure.Primitives.Number(
                        IndexValue,
                        currentValue.Number.CompositeFormat),
                    TextStyle.Empty));
        }

        // Finds the series with the same key in the baseline category, so each series is indexed
        // against its own first value.
        var seriesInFirstCategory = SeriesInCategory(firstCategory, currentSeries.Annotation.Key);

        // A missing series, missing data, or data that is not a single number run all leave
        // firstValue null. That becomes 0 below, so Calculate returns 0.
        var firstValue = seriesInFirstCategory
            ?.Pipe(c =>
            {
                return DataPointer.GetData(c, ambientContext);
            })
            ?.Pipe(x => x.IsSingleInline(out NumberRun run) ? run : null)
            .Pipe(x => x?.Number.Value);
        var firstValueOrZero = firstValue ?? 0.0;
        var newValue = Calculate(currentValue.Number.Value, firstValueOrZero);
        return Text.FromInline(
            new NumberRun(
                new Dratanor.Data.Infrastructure.Primitives.Number(
                    newValue,
                    currentValue.Number.CompositeFormat),
                TextStyle.Empty));
    }

    private Text ResolveContent(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxCalculationResultCollection calculations)
    {
        var currentValue = chainedProperty.ResolveValue(ambientContext, calculations);
        // Only text that is a single number run can be indexed. Any other content resolves to
        // empty text rather than to the original value.
        return currentValue.IsSingleInline(out NumberRun run)
            ? CalculateValue(run, ambientContext, chainedProperty, calculations)
            : Text.Empty;
    }

    /// <summary>
    /// Takes the category's first plot-syntax child and searches its direct series children for a
    /// matching key. Returns null when either lookup finds nothing.
    /// </summary>
    private static SyntaxNodePath<IPlotSeriesAnnotation>? SeriesInCategory(
        SyntaxNodePath<PlotCategoryAnnotation> category,
        SeriesKey seriesKey)
    {
        var categorizedSeries = category
            .GetDirectDescendents<IPlotSyntaxAnnotation>()
            .FirstOrDefault();
        if (categorizedSeries == null)
        {
            return null;
        }
        return categorizedSeries
            .GetDirectDescendents<IPlotSeriesAnnotation>()
            .FirstOrDefault(x => x.Annotation.Key == seriesKey);
    }

    /// <summary>
    /// Walks upward from the path to the nearest series, then to that series' nearest category,
    /// then to the category's parent. Returns null if any step is missing.
    /// </summary>
    private static (ISyntaxNodePath categoryCollection, SyntaxNodePath<PlotCategoryAnnotation> category, SyntaxNodePath<IPlotSeriesAnnotation> series)? Trail(ISyntaxNodePath path)
    {
        var series = path.GetClosest<IPlotSeriesAnnotation>();
        if (series == null)
        {
            return null;
        }
        var category = series.GetClosest<PlotCategoryAnnotation>();
        if (category == null)
        {
            return null;
        }
        var categoryCollection = category.Parent;
        if (categoryCollection == null)
        {
            return null;
        }
        return (categoryCollection, category, series);
    }

    public ITraceableValue<Text> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        return ResolveContent(ambientContext, chainedProperty, calculations)
            .Pipe(TraceableValue.Default);
    }
}
