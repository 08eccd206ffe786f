/*
 * Builds a waterfall plot from a harvested plot package. The public Build picks a vertical or
 * horizontal categorical plot type from the annotation's chart direction. The generic Build then
 * checks the annotation, works out the flow direction once and passes a category callback to
 * PlotBuilderModule.BuildVectorCentricPlot. That callback orders the nodes by category index,
 * looks up each category's precomputed figures in the global waterfall calculation, and turns its
 * stacklets and connectors into styled results. The source series come from the first ordered
 * node.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using WaterfallConnectorData = Dratanor.Oak.Core.SyntaxStructure.WaterfallConnectorData;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

public static class WaterfallFlexPlotBuilder
{
    /// <summary>
    /// Returns the categories together with the source series. With category indices 0, 1 and 2 and
    /// a right-to-left flow, sorting on the negated index gives 2, 1, 0, so node 2 supplies the
    /// source series. CaptureCategories sorts its output by Index again, so the flow order mainly
    /// decides which node counts as first.
    /// </summary>
    private static (ImmutableArray<Category> categories, ImmutableArray<CategoricalSpaceSeries> sourceSeries)
        BuildCategories(ISyntaxPackageResult packageResult,
                        SyntaxTreeRenderer renderer,
                        ChartDirection chartDirection,
                        IEnumerable<PlotHarvesterPlotNode> plotNodes,
                        ChartFlowDirection flowDirection)
    {
        var categoryNodes = plotNodes
            .Select(node => ToNodeInfo(node, chartDirection))
            .OrderBy(x => flowDirection == ChartFlowDirection.RightToLeft ? -x.CategoryIndex : x.CategoryIndex)
            .ToImmutableArray();

        var properties = SyntaxPropertyResolver.From(packageResult);

        var categories = CaptureCategories(categoryNodes, chartDirection, properties, packageResult, renderer);

        // With no nodes there is no first node, so the series fall back to an empty array instead
        // of indexing into an empty array.
        SyntaxNodePath<IPlotSyntaxAnnotation>? firstCategoryNode = categoryNodes.Length > 0 ? categoryNodes[0].Node.NodePath : null;
        var sourceSeries = firstCategoryNode == null
            ? ImmutableArray<CategoricalSpaceSeries>.Empty
            : PlotBuilderModule.SeriesFromPoint(firstCategoryNode, renderer, properties).ToImmutableArray();

        return (categories, sourceSeries);

    }


    /// <summary>
    /// Any annotation other than WaterfallFlexPlotSyntaxAnnotation ends the build with
    /// NotSupportedException. The flow direction is computed once, before the plot is built, and
    /// the category callback captures it.
    /// </summary>
    private static TPlot Build<TPlot>(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer)
        where TPlot : IPlot
    {
        if (harvestPackage.PlotAnnotation is not WaterfallFlexPlotSyntaxAnnotation waterfallAnnotation)
        {
            throw new NotSupportedException($"{typeof(WaterfallFlexPlotBuilder)} only supports {typeof(WaterfallFlexPlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");
        }

        ChartDirection chartDirection = waterfallAnnotation.ChartDirection;
        var plotNodes = harvestPackage.Nodes;

        ImmutableDictionary<string, object> attributes = waterfallAnnotation.Attributes;

        // The flow direction depends on the chart direction, the full node set and the package
        // result, so it is fixed here rather than inside the callback.
        ChartFlowDirection flowDirection = WaterfallFlexPlotHarvestModule.GetFlowDirection(chartDirection, plotNodes, packageResult);

        TPlot plot = PlotBuilderModule.BuildVectorCentricPlot<TPlot>(
            harvestPackage,
            packageResult,
            renderer,
            waterfallAnnotation,
            chartDirection,
            attributes,
            nodes => BuildCategories(packageResult, renderer, chartDirection, nodes, flowDirection));

        return plot;
    }

    /// <summary>
    /// Fetches the global waterfall calculation once and passes the same result to every category.
    /// Each category is then built and the array is sorted by Index.
    /// </summary>
    private static ImmutableArray<Category> CaptureCategories(ImmutableArray<WaterfallFlexPlotHarvestModule.SyntaxCategoryInfo> categoryNodes,
                                                               ChartDirection chartDirection,
                                                               ISyntaxPropertyResolver properties,
                                                               ISyntaxPackageResult packageResult,
                                                               SyntaxTreeRenderer renderer)
    {
        var waterfallData = packageResult.Calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, properties);

        var categories = categoryNodes
            .Select(x => CaptureCategory(x, waterfallData, renderer, chartDirection, properties))
            .OrderBy(x => x.Index)
            .ToImmutableArray<Category>();

        return categories;
    }

    /// <summary>
    /// Pairs a category node with its entry in the waterfall calculation by CategoryIndex. If no
    /// entry matches, it throws InvalidOperationException. If several match, the first one wins.
    /// The node's own annotation must also be a waterfall annotation.
    /// </summary>
    private static WaterfallFlexCategory CaptureCategory(WaterfallFlexPlotHarvestModule.SyntaxCategoryInfo info,
                                                          WaterfallData waterfallData,
                                                          SyntaxTreeRenderer renderer,
                                                          ChartDirection chartDirection,
                                                          ISyntaxPropertyResolver properties)
    {
        // Find the category data by matching CategoryIndex
        var categoryData = waterfallData.Categories.FirstOrDefault(x => x.CategoryIndex == info.CategoryIndex)
            ?? throw new InvalidOperationException($"Could not find category data for index {info.CategoryIndex}");

        var path = info.Node.NodePath;
        if (path.Annotation is not WaterfallFlexPlotSyntaxAnnotation waterfallAnnotation)
        {
            throw new NotSupportedException($"Expected [{nameof(WaterfallFlexPlotSyntaxAnnotation)}], but got [{path.Annotation.GetType()}]");
        }

        // The margin is resolved from the category node's path, not from the stacklets.
        Thickness margin = properties.ResolveValue<Thickness, MarginProperty>(path);

        // Convert WaterfallStackletData to WaterfallStackletResult
        var stackletResults = categoryData.Stacklets
            .Select(s => new WaterfallStackletResult(
                CreateChartDataPoint(renderer, properties, categoryData.CategoryIndex, chartDirection, s.NodePath, s.Value, s.SeriesIndex),
                s))
            .ToImmutableArray();

        // Convert connectors
        var connectors = categoryData.Connectors
            .Select(c => CreateConnectorResult(properties, c))
            .ToImmutableArray();

        // A vertical chart swaps the spans. For example, a node with RowSpan 2 and ColumnSpan 1
        // gives rowSpan 1 and columnSpan 2. A horizontal chart keeps them as they are.
        int rowSpan = chartDirection == ChartDirection.Horizontal ? info.Node.RowSpan : info.Node.ColumnSpan;
        int columnSpan = chartDirection == ChartDirection.Horizontal ? info.Node.ColumnSpan : info.Node.RowSpan;

        // Both the negative and the positive total labels are harvested from the category node's
        // path. The calculation result is passed on whole to the category as well.
        var negativeTotalLabel = ChartLabelModule.HarvestTotalLabel(path, TotalLabelType.Negative, renderer, properties);
        var positiveTotalLabel = ChartLabelModule.HarvestTotalLabel(path, TotalLabelType.Positive, renderer, properties);

        var category = new WaterfallFlexCategory(
            categoryData.CategoryKey,
            categoryData.CategoryIndex,
            categoryData.BaseValue,
            rowSpan,
            columnSpan,
            margin,
            stackletResults,
            connectors,
            negativeTotalLabel,
            positiveTotalLabel,
            waterfallData);

        return category;
    }

    /// <summary>
    /// A bar element style is required for every stacklet, and a missing one throws. A series label
    /// is only harvested when the stacklet has a value, so a null value gives a point with no
    /// label.
    /// </summary>
    private static ChartDataPoint CreateChartDataPoint(SyntaxTreeRenderer renderer,
                                                        ISyntaxPropertyResolver properties,
                                                        int categoryIndex,
                                                        ChartDirection chartDirection,
                                                        SyntaxNodePath<WaterfallPlotStackletAnnotation> path,
                                                        double? dataPoint,
                                                        int seriesIndex)
    {
        var dataPointStyle = ElementStyleModule.CreateBarPlotElementStyle(properties, chartDirection, path)
                             ?? throw new InvalidOperationException($"No PlotSeriesGraphicsAnnotation found for waterfall stacklet node.");

        var dataLabel = dataPoint.HasValue
        ? ChartLabelModule.HarvestSeriesLabel(path, renderer, properties)
        : null;

        return new ChartDataPoint(path, categoryIndex, seriesIndex, dataPoint, dataPointStyle, dataLabel);
    }

    /// <summary>
    /// All four visual properties are resolved from the connector's own node path, and the original
    /// connector data is kept beside them.
    /// </summary>
    private static WaterfallConnectorResult CreateConnectorResult(ISyntaxPropertyResolver properties, WaterfallConnectorData connectorResult)
    {
        var fillColor = properties.ResolveValue<global::Grunt.Chromatics.Color, FillProperty>(connectorResult.NodePath);
        var zIndex = properties.ResolveValue<int, ZOrderProperty>(connectorResult.NodePath);
        var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(connectorResult.NodePath);
        var line = properties.ResolveValue<Line, LineProperty>(connectorResult.NodePath);

        return new WaterfallConnectorResult(fillColor, zIndex, lineThickness, line, connectorResult);
    }

    /// <summary>
    /// Pairs the node with the category index that PlotBuilderModule derives for this chart
    /// direction. The ordering and data lookup both use this index.
    /// </summary>
    private static WaterfallFlexPlotHarvestModule.SyntaxCategoryInfo ToNodeInfo(PlotHarvesterPlotNode node, ChartDirection chartDirection)
    {
        int categoryIndex = PlotBuilderModule.GetCategoryIndex(node, chartDirection);
        var nodeInfo = new WaterfallFlexPlotHarvestModule.SyntaxCategoryInfo(node, categoryIndex);

        return nodeInfo;
    }

    /// <summary>
    /// Only Vertical selects CategoricalPlotVertical, and every other direction builds a horizontal
    /// plot. The cast to IPlot gives both branches of the conditional a common type.
    /// </summary>
    public static IPlot Build(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer)
    {
        var plotType = harvestPackage.PlotAnnotation.ChartDirection == ChartDirection.Vertical
            ? typeof(CategoricalPlotVertical)
            : typeof(CategoricalPlotHorizontal);

        var plot = plotType == typeof(CategoricalPlotVertical)
            ? Build<CategoricalPlotVertical>(harvestPackage, packageResult, renderer)
            : (IPlot) Build<CategoricalPlotHorizontal>(harvestPackage, packageResult, renderer);

        return plot;
    }
}
