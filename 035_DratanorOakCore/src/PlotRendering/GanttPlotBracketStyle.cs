using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// How the brackets of a Gantt plot are drawn: as high as their label font.
/// </summary>
public sealed class GanttPlotBracketStyle(IBrush fillBrush, int zOrder, double labelFontSize)
{
    public IBrush Fill { get; } = fillBrush;

    public int ZOrder { get; } = zOrder;

    public double Size { get; } = labelFontSize;
}
