using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// The running totals of a waterfall plot: its categories, the data of each category and the sums
/// carried from one category to the next in flow order.
/// </summary>
public static class WaterfallPlotModule
{
    /// <summary>
    /// A plot node with the index of its category; a null index means the node lies in no category.
    /// </summary>
    public sealed record PlotCategoryIndex<TAnnotation>(SyntaxNodePath<TAnnotation> NodePath, int? Index)
        where TAnnotation : class, ISyntaxNodeAnnotation;

    /// <summary>
    /// The waterfall plot node of one category.
    /// </summary>
    public sealed record WaterfallCategoryNode(
        SyntaxNodePath<WaterfallPlotSyntaxAnnotation> NodePath,
        StructureDimensionKey CategoryKey,
        int CategoryIndex);

    /// <summary>
    /// One series of a category. A series marked MoveToBase is drawn from the base and does not
    /// step the running total (a sum token); its value is the one drawn.
    /// </summary>
    public sealed record WaterfallSeriesEntry(
        SyntaxNodePath<WaterfallPlotSeriesAnnotation> Path,
        bool MoveToBase,
        double? Value);

    /// <summary>
    /// The series of one category, keyed by series key and series index.
    /// </summary>
    public sealed record WaterfallCategorySeriesData(
        bool MoveToBase,
        ImmutableDictionary<(SeriesKey SeriesKey, int SeriesIndex), WaterfallSeriesEntry> Series)
    {
        /// <summary>
        /// The values that step the running total: every series with a number that is not drawn
        /// from the base.
        /// </summary>
        public ImmutableDictionary<(SeriesKey SeriesKey, int SeriesIndex), double> DataValues =>
            Series.Where(x => !x.Value.MoveToBase && x.Value.Value.HasValue)
                  .ToImmutableDictionary(x => x.Key, x => x.Value.Value!.Value);

        /// <summary>
        /// The series in series order, with the value each one draws.
        /// </summary>
        public IEnumerable<(SyntaxNodePath<WaterfallPlotSeriesAnnotation> Path, double? Value, int SeriesIndex)> SeriesNodes =>
            Series.OrderBy(x => x.Key.SeriesIndex)
                  .Select(x => (x.Value.Path, x.Value.Value, x.Key.SeriesIndex));
    }

    /// <summary>
    /// One category on top of the categories before it in flow order; Last is null for the first.
    /// </summary>
    public sealed record WaterfallAccumulateCategorySeries(
        WaterfallAccumulateCategorySeries? Last,
        StructureDimensionKey CategoryKey,
        WaterfallCategorySeriesData Data)
    {
        /// <summary>
        /// The running total after this category. It carries on from the previous total even when
        /// the category is drawn from the base: 10 followed by 3 and -5 gives 8.
        /// </summary>
        public double Total => (Last?.Total ?? 0) + Data.DataValues.Values.Sum();

        /// <summary>
        /// Where the bars of this category start: 0 when it moves to the base, else the previous total.
        /// </summary>
        public double Offset => Data.MoveToBase ? 0 : Last?.Total ?? 0;

        /// <summary>
        /// The top of the stack: the offset plus the positive values.
        /// </summary>
        public double Top => Offset + Values.Where(x => x > 0).Sum();

        /// <summary>
        /// The bottom of the stack: the offset plus the negative values.
        /// </summary>
        public double Bottom => Offset + Values.Where(x => x < 0).Sum();

        /// <summary>
        /// The offset plus all values.
        /// </summary>
        public double Net => Offset + Values.Sum();

        private IEnumerable<double> Values => Data.SeriesNodes.Where(x => x.Value.HasValue).Select(x => x.Value!.Value);

        /// <summary>
        /// The end of the given series' bar: positive values stack up from the offset and negative
        /// ones down, as the bars are drawn. A series this category lacks gives 0.
        /// </summary>
        public double AtSeries(SeriesKey seriesKey)
        {
            var nodes = Data.SeriesNodes.ToImmutableArray();
            var position = nodes.IndexOf(nodes.FirstOrDefault(x => x.Path.Annotation.Key == seriesKey));
            if (position < 0 || nodes[position].Value is not { } value)
            {
                return 0;
            }

            return Offset + nodes.Take(position + 1)
                                 .Where(x => x.Value.HasValue && (value < 0 ? x.Value.Value < 0 : x.Value.Value > 0))
                                 .Sum(x => x.Value!.Value);
        }

        /// <summary>
        /// The running total of all series up to and including this category.
        /// </summary>
        public double? SumTotal() => Total;

        /// <summary>
        /// The running total of one series up to and including this category.
        /// </summary>
        public double? SumSeries(SeriesKey seriesKey) =>
            (Last?.SumSeries(seriesKey) ?? 0) + Data.DataValues.Where(x => x.Key.SeriesKey == seriesKey).Sum(x => x.Value);
    }

    /// <summary>
    /// A sum token is a single text run of "S" (total) or "s" (series sum).
    /// </summary>
    public static bool IsSumToken(Text? content) =>
        content is not null && content.IsSingleInline(out TextRun? run) && run.Text is "S" or "s";

    /// <summary>
    /// A category moves to the base when it is in the plot's force-to-base set.
    /// </summary>
    public static bool IsForceToBase(StructureDimensionKey categoryKey, ImmutableHashSet<StructureDimensionKey> forceToBase, ISyntaxNodePath nodePath) =>
        forceToBase.Contains(categoryKey);

    /// <summary>
    /// Reads the series of one category's waterfall node. Values are resolved through the
    /// properties, so a sum token reads as the sum it stands for; such a series is drawn from the
    /// base, and so is its category.
    /// </summary>
    public static WaterfallCategorySeriesData GetCategoryData(ISyntaxNodePath nodePath, WaterfallPlotSyntaxAnnotation annotation, ISyntaxPropertyResolver properties)
    {
        var series = nodePath.GetDirectDescendents<WaterfallPlotSeriesAnnotation>()
            .Select((path, index) => (Key: (path.Annotation.Key, index),
                                      Entry: new WaterfallSeriesEntry(path,
                                                                      IsSumToken(DataPointer.GetData(path, properties.AmbientContext)),
                                                                      properties.GetDataValueAsNumber(path)?.Value)))
            .ToImmutableDictionary(x => x.Key, x => x.Entry);

        var categoryKey = nodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
        var moveToBase = IsForceToBase(categoryKey, annotation.ForceToBase, nodePath) || series.Values.Any(x => x.MoveToBase);

        return new WaterfallCategorySeriesData(moveToBase, series);
    }

    /// <summary>
    /// The waterfall plot nodes of every category under the root. When the path lies in a waterfall
    /// plot, only the nodes of that plot definition are taken.
    /// </summary>
    public static IEnumerable<WaterfallCategoryNode> GetWaterfallCategoryNodes(ISyntaxNodePath root, ISyntaxNodePath path)
    {
        var plotKey = path.GetClosest<WaterfallPlotSyntaxAnnotation>()?.Annotation.Owner.PlotDefinitionKey;

        return root.GetFirstDescendents<WaterfallPlotSyntaxAnnotation>()
            .Where(x => plotKey is null || x.Annotation.Owner.PlotDefinitionKey == plotKey)
            .Select(x => (NodePath: x, Key: x.GetPlotCategoryKey(), Index: x.GetPlotCategoryIndex()))
            .Where(x => x.Key.HasValue && x.Index.HasValue)
            .Select(x => new WaterfallCategoryNode(x.NodePath, x.Key!.Value, x.Index!.Value))
            .ToImmutableArray();
    }

    /// <summary>
    /// The annotation's flow direction, or the one the categories give.
    /// </summary>
    public static ChartFlowDirection GetFlowDirection(ISyntaxAmbientContext ambientContext, IEnumerable<WaterfallCategoryNode> categoryNodes, WaterfallPlotSyntaxAnnotation annotation) =>
        annotation.FlowDirection ??
        GetFlowDirection(categoryNodes.Select(x => new PlotCategoryIndex<WaterfallPlotSyntaxAnnotation>(x.NodePath, x.CategoryIndex)), ambientContext);

    /// <summary>
    /// The flow direction the plot nodes give, with their category index taken along the chart
    /// direction.
    /// </summary>
    public static ChartFlowDirection GetFlowDirection(ChartDirection chartDirection, IEnumerable<PlotHarvesterPlotNode> plotNodes, ISyntaxPackageResult packageResult) =>
        GetFlowDirection(plotNodes.Select(x => new PlotCategoryIndex<IPlotSyntaxAnnotation>(x.NodePath, PlotBuilderModule.GetCategoryIndex(x, chartDirection))), packageResult.AmbientContext);

    /// <summary>
    /// A waterfall whose first category holds a sum and whose last does not runs from right to
    /// left, toward its total; every other one runs from left to right.
    /// </summary>
    public static ChartFlowDirection GetFlowDirection<TAnnotation>(IEnumerable<PlotCategoryIndex<TAnnotation>> categories, ISyntaxAmbientContext ambientContext)
        where TAnnotation : class, ISyntaxNodeAnnotation
    {
        var ordered = categories.Where(x => x.Index.HasValue).OrderBy(x => x.Index).ToImmutableArray();
        if (ordered.Length < 2)
        {
            return ChartFlowDirection.LeftToRight;
        }

        bool HoldsSum(ISyntaxNodePath plotPath) =>
            plotPath.GetDirectDescendents<IWaterfallPlotSeriesAnnotation>().Any(x => IsSumToken(DataPointer.GetData(x, ambientContext)));

        return HoldsSum(ordered[0].NodePath) && !HoldsSum(ordered[^1].NodePath)
            ? ChartFlowDirection.RightToLeft
            : ChartFlowDirection.LeftToRight;
    }

    /// <summary>
    /// Walks from the category of the plot toward the next (higher index) or previous category and
    /// returns the first one that stands on the base: one that moves to the base or starts at 0.
    /// Null when there is none or the category is unknown.
    /// </summary>
    public static SyntaxNodePath<PlotCategoryAnnotation>? FindClosestBaseCategory(
        WaterfallPlotSyntaxAnnotation annotation,
        SyntaxNodePath<PlotCategoryAnnotation> categoryPath,
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations,
        bool toNext)
    {
        var categoryNodes = GetWaterfallCategoryNodes(path.GetRoot(), path).ToImmutableArray();
        var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        var flowDirection = GetFlowDirection(ambientContext, categoryNodes, annotation);

        var categories = categoryNodes
            .OrderBy(x => flowDirection is ChartFlowDirection.RightToLeft ? -x.CategoryIndex : x.CategoryIndex)
            .Scan(null as WaterfallAccumulateCategorySeries,
                  (last, node) => new WaterfallAccumulateCategorySeries(last, node.CategoryKey, GetCategoryData(node.NodePath, node.NodePath.Annotation, resolver)))
            .ExceptNulls()
            .Zip(categoryNodes.OrderBy(x => flowDirection is ChartFlowDirection.RightToLeft ? -x.CategoryIndex : x.CategoryIndex),
                 (category, node) => (Category: category, Node: node))
            .OrderBy(x => x.Node.CategoryIndex)
            .ToImmutableArray();

        var index = categories.IndexOf(categories.FirstOrDefault(x => x.Node.CategoryKey == categoryPath.Annotation.StructureDimensionKey));
        if (index < 0)
        {
            return null;
        }

        for (var i = toNext ? index + 1 : index - 1; i >= 0 && i < categories.Length; i += toNext ? 1 : -1)
        {
            var (category, node) = categories[i];
            if (category.Data.MoveToBase || category.Offset.IsCloseTo(0))
            {
                return node.NodePath.GetClosest<PlotCategoryAnnotation>();
            }
        }

        return null;
    }
}
