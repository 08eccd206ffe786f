/*
 * Maps each PlotType to the name of its chart family, such as "Column" for the stacked, clustered
 * and 100% column variants with or without a line. The mapping is a single switch expression. A
 * null PlotType, or any value not listed, falls to the default arm and yields null, so callers
 * should expect a null result for an unknown family.
 */
namespace Dratanor.Oak.Core.Chart.Modules;

public static class PlotTypeModule
{
    public static string GetChartTypeFromPlotType(PlotType? plotType)
    {
        // Vertical line, area and waterfall variants stay in their own families rather than
        // becoming "Bar", while Bubble maps to "Scatter" and Donut to "Pie".
        return plotType switch
        {
            // Column family
            PlotType.StackedColumn or
            PlotType.ClusteredColumn or
            PlotType.Stacked100Column or
            PlotType.StackedColumnWithLine or
            PlotType.ClusteredColumnWithLine => "Column",

            // Bar family
            PlotType.StackedBar or
            PlotType.ClusteredBar or
            PlotType.Stacked100Bar or
            PlotType.StackedBarWithLine or
            PlotType.ClusteredBarWithLine => "Bar",

            // Line family
            PlotType.LinePlot or
            PlotType.LinePlotVertical or
            PlotType.LinePlotIndexed or
            PlotType.LinePlotWithConfidence => "Line",

            // Area family
            PlotType.StackedArea or
            PlotType.Stacked100Area or
            PlotType.StackedAreaVertical or
            PlotType.Stacked100AreaVertical => "Area",

            // Waterfall family
            PlotType.Waterfall or
            PlotType.WaterfallVertical or
            PlotType.WaterfallFlexHorizontal or
            PlotType.WaterfallFlexVertical => "Waterfall",

            // Dumbbell family
            PlotType.Dumbbell or
            PlotType.DumbbellVertical => "Dumbbell",

            // Scatter family
            PlotType.Scatter or
            PlotType.Bubble => "Scatter",

            // Pie family
            PlotType.Pie or
            PlotType.Donut => "Pie",

            // Mekko family
            PlotType.Mekko100 or
            PlotType.MekkoStacked => "Mekko",

            // Radar family
            PlotType.Radar or
            PlotType.Radar100 => "Radar",

            _ => null
        };
    }
}
