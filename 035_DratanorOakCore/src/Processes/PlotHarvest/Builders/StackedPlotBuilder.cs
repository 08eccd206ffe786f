/*
 * Turns a harvested stacked plot package into a categorical plot. The public Build picks the
 * horizontal or vertical plot type from the annotation's own ChartDirection. The chartDirection
 * argument is what category building uses for span order and styles. The generic Build rejects
 * every other annotation kind. It gives PlotBuilderModule a callback that builds a category from a
 * plot node. BuildCategory in turn makes one data point per styled series under that node through
 * CreateChartDataPoint.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class StackedPlotBuilder
{
    /// <summary>
    /// Builds one stack. Each direct series descendant becomes a point, with total labels for the
    /// negative and positive sides. The result is an AreaCategory for area plot kinds, or a
    /// CategoryStacked otherwise.
    /// </summary>
    private static Category BuildCategory(PlotHarvesterPlotNode node, ChartDirection chartDirection, ISyntaxPackageResult syntaxPackageResult, SyntaxTreeRenderer renderer)
    {
        var properties = SyntaxPropertyResolver.From(syntaxPackageResult);
        var categoryIndex = PlotBuilderModule.GetCategoryIndex(node, chartDirection);
        var margin = syntaxPackageResult.ResolveValue<Thickness, MarginProperty>(node.NodePath);
        var nodePath = node.NodePath;
        var nodeAnnotation = nodePath.Annotation;

        var points = nodePath
            .GetDirectDescendents<IPlotSeriesAnnotation>()
            .Select((seriesPath, seriesIndex) =>
            {
                var style = ElementStyleModule.CreateElementStyle(properties, chartDirection, nodeAnnotation.PlotKind, seriesPath);
                // Series with no style are dropped, but seriesIndex still counts every descendant,
                // so indices can have gaps. For example, with three series where the second has no
                // style, the points carry indices 0 and 2.
                if (style == null) return null;
                       
                return CreateChartDataPoint(syntaxPackageResult, renderer, seriesPath, seriesIndex, categoryIndex, style);
            })
            .ExceptNulls()
            .ToArray();

        var negativeLabel = ChartLabelModule.HarvestTotalLabel(nodePath, TotalLabelType.Negative, renderer, properties);
        var positiveLabel = ChartLabelModule.HarvestTotalLabel(nodePath, TotalLabelType.Positive, renderer, properties);
        
        // Spans follow the chart's axes: for horizontal charts span1 is the row span and span2 the
        // column span, and the reverse for vertical charts.
        var span1 = chartDirection == ChartDirection.Horizontal ? node.RowSpan : node.ColumnSpan;
        var span2 = chartDirection == ChartDirection.Horizontal ? node.ColumnSpan : node.RowSpan;

        if (PlotKindModule.IsArea(nodeAnnotation.PlotKind))
        {
            return new AreaCategory(categoryIndex, span1, span2, points, negativeLabel, positiveLabel, margin);
        }

        return new CategoryStacked(categoryIndex, span1, span2, points, negativeLabel, positiveLabel, margin);
    }

    private static TPlot Build<TPlot>(
        PlotHarvesterPlotPackage harvestPackage, 
        ChartDirection chartDirection,
        ISyntaxPackageResult syntaxPackageResult,
        SyntaxTreeRenderer renderer) where TPlot: IPlot
    {
        // Only stacked annotations are accepted; anything else throws NotSupportedException naming
        // the annotation it received.
        if (harvestPackage.PlotAnnotation is not StackedPlotSyntaxAnnotation stackedPlotAnnotation)
            throw new NotSupportedException($"StackedPlotBuilder only supports {typeof(StackedPlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");

        var attributes = stackedPlotAnnotation.Attributes;

        return PlotBuilderModule
            .BuildEgocentricPlot<TPlot>(
                harvestPackage, syntaxPackageResult, renderer, stackedPlotAnnotation,
                chartDirection, attributes,
                node => BuildCategory(node, chartDirection, syntaxPackageResult, renderer));
    }

    private static ChartDataPoint CreateChartDataPoint(
        ISyntaxPackageResult syntaxPackageResult, 
        SyntaxTreeRenderer renderer,
        SyntaxNodePath<IPlotSeriesAnnotation> seriesPath,  
        int seriesIndex, 
        int categoryIndex, 
        IChartElementStyle style)
    {
        var properties = SyntaxPropertyResolver.From(syntaxPackageResult);
        // A missing data value still yields a point, but with a null value and no series label.
        var value = SyntaxPropertyResolverExtensions.GetDataValueAsNumber(properties, seriesPath).PipeNullable(x => x.Value);
        ChartLabel? label = null;
        if (value.HasValue)
        {
            label = ChartLabelModule.CreateSeriesLabel(seriesPath, renderer, properties);
        }

        return new ChartDataPoint(seriesPath, categoryIndex, seriesIndex, value, style, label);
    }
    
    public static IPlot Build(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult syntaxPackageResult, SyntaxTreeRenderer renderer, ChartDirection chartDirection)
    {
        if (harvestPackage.PlotAnnotation.ChartDirection == ChartDirection.Horizontal)
            return Build<CategoricalPlotHorizontal>(harvestPackage, chartDirection, syntaxPackageResult, renderer);
        
        return Build<CategoricalPlotVertical>(harvestPackage, chartDirection, syntaxPackageResult, renderer);
    }
}
