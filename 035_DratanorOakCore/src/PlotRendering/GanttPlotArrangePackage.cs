/*
 * Groups what arranging a Gantt plot needs: the plot, matrix info, table bounds, date axis,
 * per-key process sizes and arrange data.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Plots;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttPlotArrangePackage(GanttPlot Plot, IMatrixInfoProvider Info, Rectangle TableBounds, IDateAxis DateAxis, ImmutableDictionary<int, double> ProcessSize, GanttArrangeData PlotArrangeData);
