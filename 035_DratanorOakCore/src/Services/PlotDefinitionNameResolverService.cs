/*
 * Turns plot definitions or plot types into display names. The first overload maps a definition's
 * class, plus the chart direction for line, area and waterfall plots, to a PlotType. The second
 * asks a PlotDefinitionInspector to work out the type from a result inspector. Both then use the
 * private PlotType-to-label table, and anything unmatched on either path yields Plot.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Services
{
    public static class PlotDefinitionNameResolverService
    {
        public static string ResolveName(IPlotDefinition plotDefinition)
        {
            // Cases are tried in order, so if Mekko100PlotDefinition derives from
            // MekkoPlotDefinition, or a with-line definition derives from its plain bar type, the
            // more specific case must stay first or it would be shadowed.
            switch (plotDefinition)
            {
                case ClusteredBarPlotDefinition cat: return ResolveName(PlotType.ClusteredBar);
                case ClusteredColumnPlotDefinition met: return ResolveName(PlotType.ClusteredColumn);
                // Only Horizontal maps to the plain type; every other direction value selects the
                // vertical variant. For example, a line plot whose direction is not Horizontal is
                // shown as "Line plot (vertical)".
                case LinePlotDefinition lp: return ResolveName(lp.ChartDirection == Plotting.ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical);
                case Stacked100AreaPlotDefinition ap: return ResolveName(ap.ChartDirection == Plotting.ChartDirection.Horizontal ? PlotType.Stacked100Area : PlotType.Stacked100AreaVertical);
                // Stacked and 100% bar and column definitions have no direction check, so each
                // maps to a single plot type whatever its direction.
                case Stacked100BarPlotDefinition _: return ResolveName(PlotType.Stacked100Bar);
                case Stacked100ColumnPlotDefinition _: return ResolveName(PlotType.Stacked100Column);
                case StackedAreaPlotDefinition sap: return ResolveName(sap.ChartDirection == Plotting.ChartDirection.Horizontal ? PlotType.StackedArea : PlotType.StackedAreaVertical);
                case StackedBarPlotDefinition _: return ResolveName(PlotType.StackedBar);
                case StackedColumnPlotDefinition _: return ResolveName(PlotType.StackedColumn);
                case WaterfallPlotDefinition wf: return ResolveName(wf.ChartDirection == Plotting.ChartDirection.Horizontal ? PlotType.Waterfall : PlotType.WaterfallVertical);
                case Mekko100PlotDefinition _: return ResolveName(PlotType.Mekko100);
                case MekkoPlotDefinition _: return ResolveName(PlotType.MekkoStacked);
                case ClusteredBarWithLinePlotDefinition _: return ResolveName(PlotType.ClusteredBarWithLine);
                case StackedBarWithLinePlotDefinition _: return ResolveName(PlotType.StackedBarWithLine);
                // Any definition class not listed, including a plain area or 100% area subtype
                // without a case, is shown as Plot.
                default: return "Plot";
            }
        }

        /// <summary>
        /// Works out the plot type from the definition's result, which can name plot types such as
        /// scatter, pie or the column-with-line variants that the first overload never returns.
        /// </summary>
        public static string ResolveName(
            IPlotDefinition plotDefinition,
            IResultInspector resultInspector)
            => new PlotDefinitionInspector(resultInspector).ResolvePlotType(plotDefinition.Key) is { } plotType ? ResolveName(plotType) : "Plot";

        /// <summary>
        /// This is the single table both public overloads share. Any PlotType member not listed
        /// here, including members added to the enum later, is shown as Plot.
        /// </summary>
        private static string ResolveName(PlotType plotType)
        {
            switch (plotType)
            {
                case PlotType.StackedColumn: return "Stacked column";
                case PlotType.StackedBar: return "Stacked bar";
                case PlotType.ClusteredColumn: return "Clustered column";
                case PlotType.ClusteredBar: return "Clustered bar";
                case PlotType.StackedArea: return "Stacked area";
                case PlotType.Waterfall: return "Waterfall";
                case PlotType.LinePlot: return "Line plot";
                // The "100% Stacked" labels keep that prefix in front of the base name so the
                // stacked and 100% variants sort and read as a pair.
                case PlotType.Stacked100Column: return "100% Stacked column";
                case PlotType.Stacked100Area: return "100% Stacked area";
                case PlotType.Stacked100Bar: return "100% Stacked bar";
                case PlotType.StackedAreaVertical: return "Stacked area (vertical)";
                case PlotType.WaterfallVertical: return "Waterfall (vertical)";
                case PlotType.LinePlotVertical: return "Line plot (vertical)";
                case PlotType.Stacked100AreaVertical: return "100% Stacked area (vertical)";
                case PlotType.StackedColumnWithLine: return "Stacked column with line";
                case PlotType.ClusteredColumnWithLine: return "Clustered column with line";
                case PlotType.StackedBarWithLine: return "Stacked bar with line";
                case PlotType.ClusteredBarWithLine: return "Clustered bar with line";
                // The 100% Mekko type maps to "100% Mekko", while MekkoStacked gets the shorter
                // plain "Mekko".
                case PlotType.Mekko100: return "100% Mekko";
                case PlotType.MekkoStacked: return "Mekko";

                case PlotType.Scatter: return "Scatter";
                case PlotType.Bubble: return "Bubble";

                case PlotType.Pie: return "Pie";
                case PlotType.Donut: return "Donut";

                default: return "Plot";
            }
        }
    }
}
