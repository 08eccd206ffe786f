using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Plots;

/// <summary>
/// The sizes a Gantt plot needs: the height of its date axis, the smallest process height per
/// indentation level, the height of the global milestone row (null when there is none), and the
/// smallest height of each activity line.
/// </summary>
public sealed record GanttMeasureData(
    double AxisHeight,
    ImmutableDictionary<int, double> ProcessSize,
    double? GlobalHeight,
    ImmutableArray<GanttLineMeasureData> Lines);
