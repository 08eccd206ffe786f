using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// How the area a Gantt bracket spans is shaded.
/// </summary>
public sealed class GanttPlotBracketShadeStyle(IBrush fillBrush, int zOrder)
{
    public IBrush Brush { get; } = fillBrush;
}
