/*
 * Extension methods that return a Gantt element of the same type T with one part of its node
 * replaced: borders, column and row dimensions, or plots. Each one copies GanttElementNode with a
 * with expression, changes only the named fields, and hands the copy to WithNode<T>.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Controls;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     Extension methods for the Gantt elements.
/// </summary>
public static class GanttElementExtensions
{
    [PublicAPI]
    public static T WithBorders<T>(this T self, IEnumerable<GanttElement.HorizontalBorder> horizontalBorders,
                                   IEnumerable<GanttElement.VerticalBorder> verticalBorders) where T : GanttElement =>
        self.WithNode<T>(self.GanttElementNode with
        {
            // ToImmutableArray takes a snapshot of each sequence, so later changes to the caller's
            // collections do not reach the node.
            HorizontalBorders = horizontalBorders.ToImmutableArray(), VerticalBorders = verticalBorders.ToImmutableArray(),
        });

    [PublicAPI]
    public static T WithDimensions<T>(this T self, ImmutableArray<StructureDimensionResult> columnDimensions,
                                      ImmutableArray<StructureDimensionResult> rowDimensions) where T : GanttElement =>
        self.WithNode<T>(self.GanttElementNode with
        {
            // These arrays are already immutable, so they are stored as given with no copy.
            ColumnDimensions = columnDimensions, RowDimensions = rowDimensions,
        });

    [PublicAPI]
    public static T WithPlots<T>(this T self, ImmutableArray<IPlot> horizontalPlots) where T : GanttElement
    {
        // Plots are turned into controls before they are stored, so the node holds IPlotControl
        // instances rather than raw IPlot values.
        var plotControls = CreatePlotControls(horizontalPlots);
        return self.WithNode<T>(self.GanttElementNode with { Plots = plotControls, });
    }

    /// <summary>
    /// Each plot gets its own control from PlotControlFactory, in input order. The static lambda
    /// captures no state.
    /// </summary>
    private static ImmutableArray<IPlotControl> CreatePlotControls(ImmutableArray<IPlot> plots) =>
        plots.Select(static v => PlotControlFactory.CreatePlotControl(v)).ToImmutableArray();
}
