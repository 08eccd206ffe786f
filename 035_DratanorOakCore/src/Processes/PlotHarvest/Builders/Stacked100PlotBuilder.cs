/*
 * Builds a 100%-stacked categorical plot. The public Build picks the vertical or horizontal plot
 * type from the annotation's own ChartDirection, while the chartDirection argument flows into the
 * building of each category. The generic Build checks the annotation type and hands the work to
 * PlotBuilderModule.BuildEgocentricPlot, with BuildCategory as the callback for each node.
 * BuildCategory resolves the category index and margin, turns each styled direct series child into
 * a ChartDataPoint, harvests the negative and positive total labels, and orients the spans to the
 * direction.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class Stacked100PlotBuilder
{
    private static TPlot Build<TPlot>(
        PlotHarvesterPlotPackage harvestPackage,
        ChartDirection chartDirection,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer)
        where TPlot : IPlot
    {
        if (harvestPackage.PlotAnnotation is not Stacked100PlotSyntaxAnnotation annotation)
            throw new NotSupportedException($"{typeof(Stacked100PlotBuilder)} only supports {typeof(Stacked100PlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");

        var attributes = annotation.Attributes;

        // The lambda captures the direction, package result and renderer, so the shared module
        // only needs to supply each plot node to BuildCategory.
        return PlotBuilderModule.BuildEgocentricPlot<TPlot>(harvestPackage, packageResult, renderer, annotation, chartDirection, attributes, node =>
            BuildCategory(node, chartDirection, packageResult, renderer));
    }

    private static Category BuildCategory(
        PlotHarvesterPlotNode node,
        ChartDirection chartDirection,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer)
    {
        var properties = SyntaxPropertyResolver.From(packageResult);
        var categoryIndex = PlotBuilderModule.GetCategoryIndex(node, chartDirection);
        var margin = packageResult.ResolveValue<Thickness, MarginProperty>(node.NodePath);

        var nodeAnnotation = node.NodePath.Annotation;
        // seriesIndex counts all direct series children before unstyled ones are dropped, so the
        // surviving points can have gaps. For example, if series 1 has no style, the points carry
        // indices 0 and 2.
        var chartDataPoints = node.NodePath.GetDirectDescendents<PlotSeriesAnnotation>().Select((seriesPath, seriesIndex) =>
        {
            var style = ElementStyleModule.CreateElementStyle(SyntaxPropertyResolver.From(packageResult), chartDirection, nodeAnnotation.PlotKind, seriesPath);
            // A series without an element style yields null, and ExceptNulls then removes it, so
            // that series adds no data point to this category.
            if (style == null) return null;

            return CreateChartDataPoint(seriesPath, seriesIndex, categoryIndex, style, packageResult, renderer);
        }).ExceptNulls().ToArray();

        var negativeTotalLabel = ChartLabelModule.HarvestTotalLabel(node.NodePath, TotalLabelType.Negative, renderer, properties);
        var positiveTotalLabel = ChartLabelModule.HarvestTotalLabel(node.NodePath, TotalLabelType.Positive, renderer, properties);

        // In the horizontal direction the node's row and column spans pass through unchanged. In
        // any other direction they are swapped, so CategoryStacked100 always receives spans
        // oriented to the chart direction.
        var rowSpan = chartDirection == ChartDirection.Horizontal ? node.RowSpan : node.ColumnSpan;
        var columnSpan = chartDirection == ChartDirection.Horizontal ? node.ColumnSpan : node.RowSpan;

        return new CategoryStacked100(categoryIndex, rowSpan, columnSpan, chartDataPoints, margin, negativeTotalLabel, positiveTotalLabel);
    }

    private static ChartDataPoint CreateChartDataPoint(
        SyntaxNodePath<PlotSeriesAnnotation> seriesPath,
        int seriesIndex,
        int categoryIndex,
        IChartElementStyle style,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer)
    {
        var properties = SyntaxPropertyResolver.From(packageResult);
        // The point's length is the series' numeric data value, which stays null when none
        // resolves. The label and the value both come from a resolver that this method creates
        // itself.
        var length = properties.GetDataValueAsNumber(seriesPath).PipeNullable(x => x.Value);
        var chartLabel = ChartLabelModule.CreateSeriesLabel(seriesPath, renderer, properties);

        return new ChartDataPoint(
            seriesPath,
            categoryIndex,
            seriesIndex,
            length,
            style,
            chartLabel);
    }

    /// <summary>
    /// The plot type follows the annotation's ChartDirection, while the chartDirection parameter
    /// only drives category indices, styles and spans, so the two directions can differ.
    /// </summary>
    public static IPlot Build(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer, ChartDirection chartDirection)
    {
        return harvestPackage.PlotAnnotation.ChartDirection == ChartDirection.Vertical
            ? Build<CategoricalPlotVertical>(harvestPackage, chartDirection, packageResult, renderer)
            : Build<CategoricalPlotHorizontal>(harvestPackage, chartDirection, packageResult, renderer);
    }
}
