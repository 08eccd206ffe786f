/*
 * Turns a harvested waterfall plot package into a categorical plot with running totals. The public
 * Build picks the vertical or horizontal plot type from the annotation's ChartDirection. The
 * generic Build fixes the flow direction, records it in the attributes and gives PlotBuilderModule
 * a callback to BuildCategories. BuildCategories visits the nodes in flow order and folds them
 * through BuildCategory, which reads the previous category's sum line to place the next one. It
 * returns the categories sorted by index, together with series taken from the first node.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class WaterfallPlotBuilder
{
    private static (ImmutableArray<Category>, ImmutableArray<CategoricalSpaceSeries>) BuildCategories(
       ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer,
       ChartDirection chartDirection, ChartFlowDirection chartFlowDirection,
       IEnumerable<PlotHarvesterPlotNode> plotNodes)
   {
       // Nodes are put in flow order before the totals accumulate. Right-to-left negates the
       // index, so indices 0, 1, 2 are visited as 2, 1, 0 and the running total starts at the
       // highest index. The final OrderBy restores index order for output only; the totals keep
       // the flow order.
       var categories =
           plotNodes
               .Select(node =>
                   (PlotBuilderModule.GetCategoryIndex(node, chartDirection),
                   node.ColumnSpan, node.RowSpan, node.NodePath))
               .OrderBy(x => chartFlowDirection == ChartFlowDirection.RightToLeft ? -x.Item1 : x.Item1)
               .Scan(null as AccumulateCategory,
                   (c, n) => BuildCategory(c, n.NodePath, n.Item1, n.ColumnSpan, n.RowSpan,
                       packageResult, renderer, chartDirection))
               .ExceptNulls()
               .Memoize()
               .Select(x => x.Category)
               .Cast<Category>()
               .OrderBy(x => x.Index)
               .ToImmutableArray();

       var series =
           ImmutableArray.ToImmutableArray(
               PlotBuilderModule.SeriesFromPoint(plotNodes.First().NodePath,
                       renderer, SyntaxPropertyResolver.From(packageResult)));

       return (categories, series);
   }

    /// <summary>
    /// Links each category to the one accumulated before it; building the next category reads only
    /// the previous category's SumLineValue.
    /// </summary>
    private sealed record AccumulateCategory(AccumulateCategory? Last, WaterfallCategory Category);
    
    private static AccumulateCategory? BuildCategory(
        AccumulateCategory? last,
        SyntaxNodePath<IPlotSyntaxAnnotation> nodePath, 
        int categoryIndex, 
        int columnSpan, 
        int rowSpan,
        ISyntaxPackageResult packageResult, 
        SyntaxTreeRenderer renderer,
        ChartDirection chartDirection)
    {
        var properties = SyntaxPropertyResolver.From(packageResult);
        if (nodePath.Annotation is not WaterfallPlotSyntaxAnnotation waterfallAnnotation)
            return null;
        
        var seriesNodeData =
         WaterfallPlotModule.GetCategoryData(nodePath, waterfallAnnotation, properties);
        var dataValueByKey = seriesNodeData.DataValues;
        
        // MoveToBase restarts the bar at 0 but not the sum line. With a previous sum of 5 and
        // values 3 and -1, absoluteLevel is 5 (or 0 with MoveToBase), and sumLineValue is 7 either
        // way.
        var absoluteLevel = seriesNodeData.MoveToBase ? 0 : last?.Category.SumLineValue ?? 0;
        var sumLineValue = (last?.Category.SumLineValue ?? 0) + dataValueByKey.Values.Sum();
        
        var negativeLabel = ChartLabelModule.HarvestTotalLabel(nodePath, TotalLabelType.Negative, renderer, properties);
        var positiveLabel = ChartLabelModule.HarvestTotalLabel(nodePath, TotalLabelType.Positive, renderer, properties);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(nodePath);
        
        var chartElementStyles = seriesNodeData.SeriesNodes
            .Select(s => CreateChartDataPoint(
                properties, renderer, categoryIndex, chartDirection, 
                s.Path, s.Value, s.SeriesIndex))
            .ToArray();
            
        // Same span swap as the stacked builder: horizontal puts the row span first.
        var span1 = chartDirection == ChartDirection.Horizontal ? rowSpan : columnSpan;
        var span2 = chartDirection == ChartDirection.Horizontal ? columnSpan : rowSpan;
        var category = new WaterfallCategory(categoryIndex, span1, span2, chartElementStyles, margin, 
            negativeLabel, positiveLabel, absoluteLevel, sumLineValue);
        return new AccumulateCategory(last, category);
    }

    private static TPlot Build<TPlot>(PlotHarvesterPlotPackage harvestPackage, 
        ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer) where TPlot : IPlot
    {
        if (harvestPackage.PlotAnnotation is not WaterfallPlotSyntaxAnnotation waterfallAnnotation)
            throw new NotSupportedException($"{typeof(WaterfallPlotBuilder)} only supports {typeof(WaterfallPlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");
        
        var chartDirection = waterfallAnnotation.ChartDirection;
        var plotNodes = harvestPackage.Nodes;
        
        // An explicit flow direction on the annotation wins; otherwise it is derived from the
        // chart direction, the nodes and the package result.
        var chartFlowDirection =
            waterfallAnnotation.FlowDirection.HasValue
                ? waterfallAnnotation.FlowDirection.Value
                : WaterfallPlotModule.GetFlowDirection(waterfallAnnotation.ChartDirection, plotNodes, packageResult);

        // The chosen flow direction is added to the plot attributes under a fixed key.
        var attributes = waterfallAnnotation.Attributes
            .Add("Attribute_Waterfall_Direction", chartFlowDirection); 

        return PlotBuilderModule
            .BuildVectorCentricPlot<TPlot>(
                harvestPackage, packageResult, renderer,
                waterfallAnnotation, chartDirection, attributes,
                nodes => BuildCategories(packageResult, renderer, chartDirection, chartFlowDirection, nodes));
    }

    private static ChartDataPoint CreateChartDataPoint(ISyntaxPropertyResolver properties, SyntaxTreeRenderer renderer,
        int categoryIndex, ChartDirection chartDirection, 
        SyntaxNodePath<WaterfallPlotSeriesAnnotation> path, 
        double? value, int index)
    {
        // Here a series without a bar style is an error and throws InvalidOperationException,
        // rather than being skipped.
        var style = ElementStyleModule.CreateBarPlotElementStyle(properties, 
                chartDirection, path) ??
                    throw new InvalidOperationException(
                        "No PlotSeriesGraphicsAnnotation found for waterfall series node.");
        
        // Points with no value get no label.
        var label = value.HasValue
            ? ChartLabelModule.HarvestSeriesLabel(path, renderer, properties)
            : null;
        
        var chartElementStyle = new ChartDataPoint(
            path, categoryIndex, index, value, style, label);
        return chartElementStyle;
    }
    
    public static IPlot Build(
        PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult, 
        SyntaxTreeRenderer renderer)
    {
        // Based on the chart direction, we can determine which plot type to build
        if (harvestPackage.PlotAnnotation.ChartDirection == ChartDirection.Vertical)
        {
            return Build<CategoricalPlotVertical>(harvestPackage, packageResult, renderer);
        }

        return Build<CategoricalPlotHorizontal>(harvestPackage, packageResult, renderer);
    }
}
