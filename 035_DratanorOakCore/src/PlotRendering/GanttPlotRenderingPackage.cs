/*
 * Bundles a Gantt plot with its table bounds, matrix info provider and arrange data for rendering,
 * and each property returns its constructor argument.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Plots;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class GanttPlotRenderingPackage(GanttPlot plot, Rectangle tableBounds, IMatrixInfoProvider info, GanttArrangeData arrangeData)
{
    public GanttArrangeData ArrangeData { get; } = arrangeData;

    public IMatrixInfoProvider Info { get; } = info;

    public GanttPlot Plot { get; } = plot;

    public Rectangle TableBounds { get; } = tableBounds;
}
