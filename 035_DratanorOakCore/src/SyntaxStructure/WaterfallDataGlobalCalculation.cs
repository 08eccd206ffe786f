/*
 * Builds waterfall chart data for a whole syntax tree. Any given path leads to the root, and the
 * root supplies the category nodes, the connectors and the flow direction. Categories are sorted
 * by that direction, and each one is turned into stacklets that carry a numeric value and a sum
 * status. The sorted categories are then folded one by one into a WaterfallData through Analyze.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class WaterfallDataGlobalCalculation : ISyntaxGlobalCalculation<WaterfallData>
{
    /// <summary>
    /// The private constructor makes Instance the only instance, and the class keeps no state.
    /// </summary>
    private WaterfallDataGlobalCalculation() { }

    public static WaterfallDataGlobalCalculation Instance { get; } = new();

    /// <summary>
    /// A LeftToRight direction sorts by ascending index; any other direction negates the index, so
    /// indices 0, 1, 2 come out as 2, 1, 0.
    /// </summary>
    private static IEnumerable<WaterfallStackStructure> BuildCategories(
        IEnumerable<WaterfallFlexCategoryNode> categoryNodes,
        ChartFlowDirection flowDirection,
        ISyntaxAmbientContext ambientContext) =>
        categoryNodes
            .OrderBy(x => flowDirection == ChartFlowDirection.LeftToRight ? x.Category.Index : -x.Category.Index)
            .Select(x => new WaterfallStackStructure(
                x.Category.Key,
                x.Category.Index,
                GetStackletCalculationDataForCategory(x.NodePath, ambientContext)));

    /// <summary>
    /// Only a single inline run counts, and the match is case-sensitive: "S" gives Total, "s" gives
    /// Series, and null, multi-run or other text gives None.
    /// </summary>
    private static SumStatus DataToSumStatus(Text? data) =>
        data is not null && data.IsSingleInline(out TextRun run) is true
            ? run.Text switch
            {
                "S" => SumStatus.Total,
                "s" => SumStatus.Series,
                _ => SumStatus.None,
            }
            : SumStatus.None;

    /// <summary>
    /// Yields null unless the text is exactly one number run.
    /// </summary>
    private static double? GetAsNumber(Text? x) =>
        x.IsSingleInline(out NumberRun run) ? run.Number.Value : null;

    /// <summary>
    /// Takes direct category children and pairs each one's key and index with its first waterfall
    /// plot child; categories lacking an index or a plot are dropped.
    /// </summary>
    private static IEnumerable<WaterfallFlexCategoryNode> GetCategoriesForChart(ISyntaxNodePath rootPath) =>
        rootPath
            .GetDirectDescendents<PlotCategoryAnnotation>()
            .Select(p => (
                p.Annotation.StructureDimensionKey,
                p.GetPlotCategoryIndex(),
                path: p.GetDirectDescendents<WaterfallFlexPlotSyntaxAnnotation>().FirstOrDefault()))
            .Where(p => p.Item2.HasValue is true && p.path is not null)
            .Select(p => new WaterfallFlexCategoryNode(new CategoryKeyToIndex(p.Item1, p.Item2!.Value), p.path!));

    private static (double?, SumStatus) GetDataValue(
        SyntaxNodePath<WaterfallPlotStackletAnnotation> path,
        ISyntaxAmbientContext ambientContext)
    {
        // The same text feeds both results, so a cell holding "S" gives a null value with Total
        // status, and a number gives a value with None status.
        Text? textData = DataPointer.GetData(path, ambientContext);
        SumStatus sumStatus = DataToSumStatus(textData);

        return
        (
            textData switch
            {
                null => null,
                Text data => GetAsNumber(data)
            },
            sumStatus
        );
    }

    /// <summary>
    /// An explicit FlowDirection on the plot annotation wins; otherwise WaterfallPlotModule decides
    /// from all category plots and their indices.
    /// </summary>
    private static ChartFlowDirection GetFlowDirection(
        IEnumerable<WaterfallFlexCategoryNode> categoryNodes,
        WaterfallFlexPlotSyntaxAnnotation waterfallAnnotation,
        ISyntaxAmbientContext ambientContext) =>
        waterfallAnnotation.FlowDirection ??
        WaterfallPlotModule.GetFlowDirection(
            categoryNodes.Select(x => new WaterfallPlotModule.PlotCategoryIndex<WaterfallFlexPlotSyntaxAnnotation>(
                x.NodePath,
                x.Category.Index)),
            ambientContext);

    /// <summary>
    /// The stacklet position i is its order among the category's direct stacklet children.
    /// </summary>
    private static ImmutableArray<WaterfallStackletStructure> GetStackletCalculationDataForCategory(
        ISyntaxNodePath categoryPath,
        ISyntaxAmbientContext ambientContext) =>
        categoryPath
            .GetDirectDescendents<WaterfallPlotStackletAnnotation>()
            .Select((x, i) =>
            {
                SeriesKey key = x.Annotation.Key;
                bool hasGlue = x.Annotation.HasGlue;
                bool forceToBase = x.Annotation.HasForceToBase;
                (double? data, SumStatus sumStatus) = GetDataValue(x, ambientContext);

                return new WaterfallStackletStructure(key, i, hasGlue, forceToBase, sumStatus, data, x);
            })
            .ExceptNulls()
            .ToImmutableArray();

    /// <summary>
    /// Only a ChartAnnotation root yields categories; any other root gives an empty sequence, so
    /// the data holds no categories.
    /// </summary>
    private static IEnumerable<WaterfallFlexCategoryNode> GetWaterfallCategoryNodes(ISyntaxNodePath rootPath) =>
        rootPath.Current.Annotation switch
        {
            ChartAnnotation => GetCategoriesForChart(rootPath),

            _ => [],
        };

    public WaterfallData Calculate(ImmutableArray<ISyntaxNodePath> paths, ISyntaxAmbientContext ambientContext)
    {
        // Empty input returns the shared Empty value without walking any tree.
        if (paths.Length is 0) return WaterfallData.Empty;

        // Only the first path is used to reach the root, so all paths are taken to share one tree.
        ISyntaxNodePath rootPath = paths.First().GetRoot();

        IEnumerable<WaterfallFlexCategoryNode> categoryNodes = GetWaterfallCategoryNodes(rootPath);

        // Only the first connector collection found is read; its direct connector children become
        // the connectors.
        SyntaxNodePath<WaterfallConnectorCollectionAnnotation>? connectorTop =
            rootPath.GetFirstDescendents<WaterfallConnectorCollectionAnnotation>().FirstOrDefault();

        ImmutableArray<WaterfallConnectorStructure> connectors = connectorTop is null
            ? []
            : connectorTop
                .GetDirectDescendents<WaterfallConnectorAnnotation>()
                .Select(x => new WaterfallConnectorStructure(x.Annotation.Definition, x))
                .ToImmutableArray();

        // The direction comes from the first category's plot annotation; with no categories it
        // falls back to the enum default.
        ChartFlowDirection flowDirection = categoryNodes
            .FirstOrDefault()
            ?.Pipe(x => GetFlowDirection(categoryNodes, x.NodePath.Annotation, ambientContext)) ?? default;

        IEnumerable<WaterfallStackStructure> flexCategories =
            BuildCategories(categoryNodes, flowDirection, ambientContext);

        WaterfallData result = WaterfallData.Create(connectors, flowDirection);

        // Analyze runs once per category in flow order, and each returned WaterfallData becomes
        // the accumulator for the next category.
        return flexCategories.Aggregate(result, (result, stackData) =>
            result.Analyze(stackData));
    }

    private sealed record WaterfallFlexCategoryNode(
        CategoryKeyToIndex Category,
        SyntaxNodePath<WaterfallFlexPlotSyntaxAnnotation> NodePath);

    private sealed record CategoryKeyToIndex(StructureDimensionKey Key, int Index);
}
