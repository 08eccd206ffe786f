/*
 * Builds one chart category from a harvested plot node. It resolves the node's category index and
 * margin, then turns each direct series descendant into a data point, skipping any series whose
 * element style resolves to null. Row and column spans are assigned to the cross and along-chart
 * dimensions by chart direction. Dumbbell plots become a CategoryDumbbell, which may carry a
 * connector between two of the surviving data points; every other plot kind becomes a plain
 * Category.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

public static class CategoryModule
{
    public static Category CreateCategory(
        PlotHarvesterPlotNode node,
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        ChartDirection chartDirection
    )
    {
        var categoryIndex = PlotBuilderModule.GetCategoryIndex(node, chartDirection);

        var margin = package.ResolveValue<Thickness, MarginProperty>(node.NodePath);
        var nodeAnnotation = node.NodePath.Annotation;

        // Select assigns the series index before ExceptNulls removes styleless series, so indices
        // keep their original positions: if the second of three series has no style, the array
        // holds points with seriesIndex 0 and 2.
        var dataPoints = node
            .NodePath.GetDirectDescendents<PlotSeriesAnnotation>()
            .Select(
                (seriesPath, seriesIndex) =>
                    ToDataPoint(
                        package,
                        renderer,
                        nodeAnnotation,
                        seriesPath,
                        chartDirection,
                        seriesIndex,
                        categoryIndex
                    )
            )
            .ExceptNulls()
            .ToArray();

        // For a horizontal chart with RowSpan 2 and ColumnSpan 3, the cross span is 2 and the
        // direction span is 3; a vertical chart swaps the two.
        var crossDimensionSpan =
            chartDirection == ChartDirection.Horizontal ? node.RowSpan : node.ColumnSpan;
        var chartDirectionSpan =
            chartDirection == ChartDirection.Horizontal ? node.ColumnSpan : node.RowSpan;

        // Only the Dumbbell kind gets the specialised category type; every other kind, including
        // unknown ones, falls through to the default arm.
        var category = node.NodePath.Annotation.PlotKind switch
        {
            PlotKind.Dumbbell => CreateDumbbell(
                node,
                categoryIndex,
                crossDimensionSpan,
                chartDirectionSpan,
                dataPoints,
                margin
            ),
            _ => new Category(categoryIndex, crossDimensionSpan, chartDirectionSpan, dataPoints, margin),
        };

        return category;
    }

    private static CategoryDumbbell CreateDumbbell(
        PlotHarvesterPlotNode node,
        int categoryIndex,
        int crossDimensionSpan,
        int chartDirectionSpan,
        ChartDataPoint[] dataPoints,
        Thickness margin
    )
    {
        // When no connector annotation is found, both series keys below stay null and the category
        // is built without a connector.
        var connectorAnnotation = node
            .NodePath.GetDirectDescendents<DumbbellConnectorAnnotation>()
            .ExclusiveOrDefault();

        var maxSeriesKey = connectorAnnotation?.Annotation.MaxDimension;
        var minSeriesKey = connectorAnnotation?.Annotation.MinDimension;

        ISyntaxNodePath? maxDimensionNodePath = null;
        if (maxSeriesKey.HasValue)
        {
            maxDimensionNodePath = GetPath(maxSeriesKey.Value);
        }

        ISyntaxNodePath? minDimensionNodePath = null;
        if (minSeriesKey.HasValue)
        {
            minDimensionNodePath = GetPath(minSeriesKey.Value);
        }

        // A connector needs both endpoints. If either key is missing or matches no data point, for
        // example because that series was dropped for lacking a style, the connector definition is
        // null.
        var connectorDefinition =
            maxDimensionNodePath is not null && minDimensionNodePath is not null
                ? new DumbbellConnectorDefinition(
                    maxDimensionNodePath,
                    minDimensionNodePath,
                    connectorAnnotation
                )
                : null;

        return new CategoryDumbbell(
            categoryIndex,
            crossDimensionSpan,
            chartDirectionSpan,
            dataPoints,
            connectorDefinition,
            margin
        );

        // Searches only the data points that were kept, not all series nodes. If several points
        // share a key, the first one in series order wins.
        ISyntaxNodePath? GetPath(SeriesKey seriesKey)
        {
            var first = dataPoints.FirstOrDefault(x =>
                x.SeriesSyntaxNodePath.Current.Annotation is PlotSeriesAnnotation series
                && series.Key == seriesKey
            );
            return first?.SeriesSyntaxNodePath;
        }
    }

    private static ChartDataPoint GenerateChartDataPoint(
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        SyntaxNodePath<PlotSeriesAnnotation> seriesPath,
        int seriesIndex,
        int categoryIndex,
        IChartElementStyle style
    )
    {
        // The value is numeric only when the resolved text is a single number run. Any other text,
        // such as mixed or non-numeric content, yields a data point whose value is null.
        var data = package
                .ResolveValue<Dratanor.Data.Infrastructure.Text, DataProperty>(seriesPath)
                .IsSingleInline<Dratanor.Data.Infrastructure.NumberRun>(out var run)
            ? (double?)run.Number.Value
            : null;
        var label = ChartLabelModule.CreateSeriesLabel(
            seriesPath,
            renderer,
            SyntaxPropertyResolver.From(package)
        );

        return new ChartDataPoint(seriesPath, categoryIndex, seriesIndex, data, style, label);
    }

    private static ChartDataPoint? ToDataPoint(
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        IPlotSyntaxAnnotation plotSyntaxAnnotation,
        SyntaxNodePath<PlotSeriesAnnotation> seriesPath,
        ChartDirection chartDirection,
        int seriesIndex,
        int categoryIndex
    )
    {
        // The style depends on the plot kind and chart direction. A null style marks the series as
        // not drawable, and returning null here lets CreateCategory filter it out.
        var style = ElementStyleModule.CreateElementStyle(
            SyntaxPropertyResolver.From(package),
            chartDirection,
            plotSyntaxAnnotation.PlotKind,
            seriesPath
        );
        if (style is null)
        {
            return null;
        }

        return GenerateChartDataPoint(
            package,
            renderer,
            seriesPath,
            seriesIndex,
            categoryIndex,
            style
        );
    }
}
