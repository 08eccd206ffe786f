/*
 * Lays out and draws a Gantt plot inside a table-like matrix by handing the plot's vectors to
 * per-vector controls. Arrange unpacks optional arrange data and row size overrides, measures the
 * whole table area, builds one date axis and passes all of it to the first vector control in a
 * shared package. Measure and Render wrap the vectors the same way, with Render feeding every
 * vector the same rendering package.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.PlotRendering.Axes;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

public sealed class GanttPlotControl : IPlotControl
{
    private readonly GanttPlot _plot;
    
    public GanttPlotControl(GanttPlot plot)
    {
        _plot = plot ?? throw new ArgumentNullException(nameof(plot));
    }

    public IPlot Plot => _plot;
    
    /// <summary>
    /// Builds the date axis for one vector from every bar start and end, its lines' milestones and
    /// the plot-wide milestones; each axis end comes from the data only when that end is not set to
    /// manual.
    /// </summary>
    private IDateAxis ArrangeAxis(IMatrixInfoProvider info, GanttVector vector,
        ImmutableArray<GanttProcessMilestone> globalMilestones)
    {
        var points = vector.Lines.SelectMany(x => x.Points);
        var localMilestones = vector.Lines.SelectMany(x => x.Milestones);
        var now = DateTime.UtcNow;
        var dates = points.Select(x => x.Start)
            .Union(points.Select(x => x.End))
            .Union(localMilestones.Select(x => x.DateTime))
            .Union(globalMilestones.Select(x => x.DateTime))
            .DefaultIfEmpty(now);
        var start = _plot.DateAxis.StartDate.Mode == AxisValueMode.Manual ? _plot.DateAxis.StartDate.Value : dates.Min();
        var end = _plot.DateAxis.EndDate.Mode == AxisValueMode.Manual ? _plot.DateAxis.EndDate.Value : dates.Max();
        var columnWidth = info.GetColumnWidth(vector.PrimaryIndex);
        return _plot.DateAxis.CreateAxis(start, end, columnWidth);
    }
    
    public IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data)
    {
        GanttArrangeData? areaData = null;
        var rowSizeOverrides = ImmutableDictionary<int, double>.Empty;
        // Any data other than this exact tuple leaves no arrange data and no row overrides.
        if (data is ValueTuple<GanttArrangeData?, ImmutableDictionary<int, double>> packedData)
        {
            (areaData, rowSizeOverrides) = packedData;
        }
        // Spans the top-left corner of the first cell to the bottom-right corner of the last cell.
        var tableBounds = Rectangle.From(stackalloc[]
        {
            new Point(info.GetColumnLeft(0), info.GetRowTop(0)),
            new Point(info.GetColumnRight(info.ColumnCount - 1),info.GetRowBottom(info.RowCount - 1))
        });
        var globalMilesones = _plot.GlobalMilestones;
        // Select is lazy, so only the first vector's axis is computed; First throws when the plot
        // has no vectors.
        var axis = _plot.Vectors.Select(x => ArrangeAxis(info, x, globalMilesones)).First();
        var plotPackage = new GanttPlotArrangePackage(_plot, info, tableBounds, axis, rowSizeOverrides, areaData);
        // Only the first vector's arrange result is returned, and again First throws when there
        // are no vectors.
        return _plot.Vectors
            .Select(GanttPlotVectorControl.Create)
            .Select(vector => vector.Arrange(plotPackage)).First();
    }

    /// <summary>
    /// Lazy evaluation stops at the first vector whose measure survives ExceptNulls; the result is
    /// null when no vector gives one.
    /// </summary>
    public GanttMeasureData? Measure(Size availableSize)
        => _plot.Vectors.Select(GanttPlotVectorControl.Create)
               .Select(vector => vector.Measure(_plot, availableSize)).ExceptNulls().FirstOrDefault();
    
    public SpacingData Measure() => SpacingData.Empty;

    public IEnumerable<IRenderArtifact> Render(Rectangle tableBounds, IMatrixInfoProvider info,
        GanttArrangeData? arrangeData)
    {
        var plotPackage = new GanttPlotRenderingPackage(_plot, tableBounds, info, arrangeData);
        // The controls are materialized once, then rendered lazily with one shared package.
        return _plot.Vectors.Select(GanttPlotVectorControl.Create).ToImmutableArray()
            .SelectMany(vector => vector.Render(plotPackage));
    }
}
