/*
 * Turns a plot definition, or a key that refers to one, into a readable chart-type label. The plot
 * type is looked up through the plot definition inspector, and a single switch then maps it to
 * display text. The definition overload asks for the default plot type. The key overload asks for
 * the type currently resolved for that key.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Services;

public sealed class PlotDefinitionNameResolver : IPlotDefinitionNameResolver
{
    private readonly IPlotDefinitionInspector _plotDefinitionInspector;

    public PlotDefinitionNameResolver(IPlotDefinitionInspector plotDefinitionInspector)
    {
        _plotDefinitionInspector = plotDefinitionInspector;
    }

    /// <summary>
    /// Each known PlotType maps to a fixed English label. A null type, or any value that is not
    /// listed, falls through to the generic "Plot".
    /// </summary>
    private static string ResolveName(PlotType? plotType)
    {
        return plotType switch
        {
            PlotType.Bubble => "Bubble",
            PlotType.ClusteredBar => "Clustered bar",
            PlotType.ClusteredBarWithLine => "Clustered bar with line",
            PlotType.ClusteredColumn => "Clustered column",
            PlotType.ClusteredColumnWithLine => "Clustered column with line",
            PlotType.Donut => "Donut",
            PlotType.LinePlot => "Line plot",
            PlotType.LinePlotIndexed => "Indexed Line plot",
            PlotType.LinePlotWithConfidence => "Line plot with confidence",
            PlotType.LinePlotVertical => "Line plot (vertical)",
            PlotType.Mekko100 => "100% Mekko",
            PlotType.MekkoStacked => "Mekko",
            PlotType.Pie => "Pie",
            PlotType.Stacked100AreaVertical => "100% Stacked area (vertical)",
            PlotType.Stacked100Column => "100% Stacked column",
            PlotType.Stacked100Area => "100% Stacked area",
            PlotType.Stacked100Bar => "100% Stacked bar",
            PlotType.StackedAreaVertical => "Stacked area (vertical)",
            PlotType.StackedArea => "Stacked area",
            PlotType.StackedBar => "Stacked bar",
            PlotType.StackedBarWithLine => "Stacked bar with line",
            PlotType.StackedColumn => "Stacked column",
            PlotType.StackedColumnWithLine => "Stacked column with line",
            PlotType.Waterfall => "Waterfall",
            PlotType.WaterfallVertical => "Waterfall (vertical)",
            PlotType.Scatter => "Scatter",
            PlotType.Dumbbell => "Dumbbell",
            PlotType.DumbbellVertical => "Dumbbell (vertical)",
            PlotType.WaterfallFlexHorizontal => "Waterfall Flex",
            PlotType.WaterfallFlexVertical => "Waterfall Flex (vertical)",
            PlotType.Radar => "Radar chart",
            PlotType.Radar100 => "100% Radar chart",
            _ => "Plot"
        };
    }

    /// <summary>
    /// Uses the inspector's default plot type for the definition object rather than a stored key,
    /// so it also works for a definition that has no key.
    /// </summary>
    public string ResolveDefaultName(IPlotDefinition plotDefinition)
    {
        return ResolveName(_plotDefinitionInspector.ResolveDefaultPlotType(plotDefinition));
    }

    /// <summary>
    /// Resolves the plot type through the key, then shares the same label switch as the
    /// default-name path.
    /// </summary>
    public string ResolveName(PlotDefinitionKey plotDefinitionKey)
    {
        return ResolveName(_plotDefinitionInspector.ResolvePlotType(plotDefinitionKey));
    }
}
