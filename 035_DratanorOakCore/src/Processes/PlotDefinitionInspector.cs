/*
 * Maps a plot definition to the chart PlotType used for it. ResolveDefaultPlotType looks only at
 * the definition's type, direction and normalize flag. ResolvePlotType first finds the definition
 * through the injected result inspector. It then refines the choice with computed data: line
 * options, pie hole size, scatter annotations in the package's syntax tree, and the per-series
 * settings from GetSeriesSettings. Both methods return null when no case applies.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using PlotType = Dratanor.Oak.Core.Chart.PlotType;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Inspects a plot definition.
/// </summary>
public sealed class PlotDefinitionInspector : IPlotDefinitionInspector
{
    /// <summary>
    /// Source of page object results, plot definitions and packages; every lookup in this class
    /// goes through it.
    /// </summary>
    private readonly IResultInspector _resultInspector;

    /// <summary>
    /// Constructs a new instance of the <see cref="PlotDefinitionInspector"/> class.
    /// </summary>
    /// <param name="resultInspector">The result inspector to use.</param>
    public PlotDefinitionInspector(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Collects one settings object per series of the given plot definition on the given page
    /// object. It yields an empty sequence when the inspector returns no result for the page object
    /// or no definition has the key.
    /// </summary>
    private IEnumerable<IPlotSeriesSettings> GetSeriesSettings(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
    {
        var plotResult = _resultInspector.FindPageObjectResult<IPlotPageObjectResult>(pageObjectKey);
        if (plotResult == null)
            return [];

        var def = plotResult.PlotDefinitions.Where(x => x.PlotDefinitionKey == plotDefinitionKey).FirstOrDefault();
        if (def == null)
            return [];

        // Series that are not SeriesResult count as PlotSeriesSettings.Default. The sequence is
        // lazy, so each All or Any call by a caller enumerates it again.
        return def.Series.Select(x => x is SeriesResult sr ? sr.Series.Settings : PlotSeriesSettings.Default);
    }

    /// <inheritdoc />
    public PlotType? ResolveDefaultPlotType(IPlotDefinition? plotDefinition)
    {
        return ResolveDefaultPlotTypeCore(plotDefinition);
    }

    /// <summary>
    /// Resolves the type from the definition alone, without looking anything up. A type switch
    /// takes the first matching case, so a derived definition type listed after its base would
    /// never be reached.
    /// </summary>
    internal static PlotType? ResolveDefaultPlotTypeCore(IPlotDefinition? plotDefinition)
    {
        switch (plotDefinition)
        {
            case ClusteredBarPlotDefinition _: return PlotType.ClusteredBar;
            case ClusteredColumnPlotDefinition _: return PlotType.ClusteredColumn;
            // For dumbbells, Horizontal gives Dumbbell and Vertical gives DumbbellVertical. Any
            // other direction value falls through to the third dumbbell case and gives null.
            case DumbbellPlotDefinition dd when plotDefinition.ChartDirection == ChartDirection.Horizontal: return PlotType.Dumbbell;
            case DumbbellPlotDefinition _ when plotDefinition.ChartDirection == ChartDirection.Vertical: return PlotType.DumbbellVertical;
            case DumbbellPlotDefinition _: return null;
            // Only direction is used here, so indexed and confidence line plots resolve to the
            // plain line types.
            case LinePlotDefinition lpd: return lpd.ChartDirection == ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical;
            case Stacked100AreaPlotDefinition sad1: return sad1.ChartDirection == ChartDirection.Horizontal ? PlotType.Stacked100Area : PlotType.Stacked100AreaVertical;
            case Stacked100BarPlotDefinition _: return PlotType.Stacked100Bar;
            case Stacked100ColumnPlotDefinition _: return PlotType.Stacked100Column;
            case StackedAreaPlotDefinition sad2: return sad2.ChartDirection == ChartDirection.Horizontal ? PlotType.StackedArea : PlotType.StackedAreaVertical;
            case StackedBarPlotDefinition _: return PlotType.StackedBar;
            case StackedColumnPlotDefinition _: return PlotType.StackedColumn;
            case IWaterfallPlotDefinition iwpd: return iwpd.ChartDirection == ChartDirection.Horizontal ? PlotType.Waterfall : PlotType.WaterfallVertical;
            case Mekko100PlotDefinition _: return PlotType.Mekko100;
            case MekkoPlotDefinition _: return PlotType.MekkoStacked;
            case ClusteredBarWithLinePlotDefinition _: return PlotType.ClusteredBarWithLine;
            case StackedBarWithLinePlotDefinition _: return PlotType.StackedBarWithLine;
            case RadarPlotDefinition d: return d.Normalize ? PlotType.Radar100 : PlotType.Radar;
            // Types without a case, such as pie and scatter definitions, resolve to null here.
            default:
                return null;
        }
    }

    /// <inheritdoc />
    public PlotType? ResolvePlotType(PlotDefinitionKey plotDefinitionKey)
    {
        // An unknown key gives null before any type test runs.
        var definition = _resultInspector.FindPlotDefinition(plotDefinitionKey);
        if (definition == null)
            return null;

        switch (definition.PlotDefinition)
        {
            case ClusteredBarPlotDefinition _: return PlotType.ClusteredBar;
            case ClusteredColumnPlotDefinition _: return PlotType.ClusteredColumn;
            case DumbbellPlotDefinition dd when dd.ChartDirection == ChartDirection.Horizontal: return PlotType.Dumbbell;
            case DumbbellPlotDefinition dd when dd.ChartDirection == ChartDirection.Vertical: return PlotType.DumbbellVertical;
            case DumbbellPlotDefinition _: return null;
            case LinePlotDefinition lpd:
                {
                    // IndexValue wins over UseConfidence, and both win over direction. For
                    // example, an indexed line with confidence gives LinePlotIndexed.
                    if (lpd.IndexValue) return PlotType.LinePlotIndexed;
                    if (lpd.UseConfidence) return PlotType.LinePlotWithConfidence;
                    return lpd.ChartDirection == ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical;
                }
            case Stacked100AreaPlotDefinition sad1: return sad1.ChartDirection == ChartDirection.Horizontal ? PlotType.Stacked100Area : PlotType.Stacked100AreaVertical;
            case Stacked100BarPlotDefinition _: return PlotType.Stacked100Bar;
            case Stacked100ColumnPlotDefinition _: return PlotType.Stacked100Column;
            case StackedAreaPlotDefinition sad2: return sad2.ChartDirection == ChartDirection.Horizontal ? PlotType.StackedArea : PlotType.StackedAreaVertical;
            case StackedColumnPlotDefinition _: return PlotType.StackedColumn;
            case StackedBarPlotDefinition _: return PlotType.StackedBar;
            case MekkoPlotDefinition _: return PlotType.MekkoStacked;
            case Mekko100PlotDefinition _: return PlotType.Mekko100;
            // A hole size close to zero counts as a pie; any larger hole gives a donut.
            case PiePlotDefinition pdd: return pdd.DonutHoleSize.IsCloseTo(0) ? PlotType.Pie : PlotType.Donut;
            case RadarPlotDefinition d: return d.Normalize ? PlotType.Radar100 : PlotType.Radar;
            case ScatterPlotDefinition _:
                {
                    // Bubble needs a package whose syntax tree has at least one
                    // ScatterDataPointAnnotation. With no package, the comparison with true is
                    // false and the result is Scatter.
                    var package = _resultInspector.FindPackage(definition.PageObjectKey);
                    return package?.SyntaxTree.RootPath().GetDescendents<ScatterDataPointAnnotation>().Any() == true ? PlotType.Bubble : PlotType.Scatter;
                }
            case IWaterfallPlotDefinition iwpd:
                {
                    // If every series is combined as a line, the waterfall is shown as a line
                    // plot. All is true on an empty sequence, so a definition with no series found
                    // also gives LinePlot or LinePlotVertical.
                    var series = GetSeriesSettings(definition.PageObjectKey, plotDefinitionKey);
                    if (series.All(x => x is CombineAsLinePlotSeriesSettings))
                        return iwpd.ChartDirection == ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical;

                    return iwpd.ChartDirection == ChartDirection.Horizontal ? PlotType.Waterfall : PlotType.WaterfallVertical;
                }
            // Horizontal maps to the column variants and any other direction to the bar variants.
            // For example, Horizontal with two series, one combined as a line, gives
            // StackedColumnWithLine; with neither combined it gives StackedColumn.
            case StackedBarWithLinePlotDefinition sbwl:
                {
                    var series = GetSeriesSettings(definition.PageObjectKey, plotDefinitionKey);
                    if (series.All(x => x is CombineAsLinePlotSeriesSettings))
                        return sbwl.ChartDirection == ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical;

                    // Reached only when not all series are lines, so any line series here means a
                    // mix of stacks and lines.
                    if (series.Any(x => x is CombineAsLinePlotSeriesSettings))
                        return sbwl.ChartDirection == ChartDirection.Horizontal ? PlotType.StackedColumnWithLine : PlotType.StackedBarWithLine;

                    return sbwl.ChartDirection == ChartDirection.Horizontal ? PlotType.StackedColumn : PlotType.StackedBar;
                }
            case ClusteredBarWithLinePlotDefinition cbwlpd:
                {
                    // Same three steps as the stacked case: all series as lines gives a line plot,
                    // some as lines gives a clustered type with a line, and none gives a plain
                    // clustered type.
                    var series = GetSeriesSettings(definition.PageObjectKey, plotDefinitionKey);
                    if (series.All(x => x is CombineAsLinePlotSeriesSettings))
                        return cbwlpd.ChartDirection == ChartDirection.Horizontal ? PlotType.LinePlot : PlotType.LinePlotVertical;
                    if (series.Any(x => x is CombineAsLinePlotSeriesSettings))
                        return cbwlpd.ChartDirection == ChartDirection.Horizontal ? PlotType.ClusteredColumnWithLine : PlotType.ClusteredBarWithLine;
                    return cbwlpd.ChartDirection == ChartDirection.Horizontal ? PlotType.ClusteredColumn : PlotType.ClusteredBar;
                }
        }

        // Reached when the definition's type matches no case above.
        return null;
    }
}
