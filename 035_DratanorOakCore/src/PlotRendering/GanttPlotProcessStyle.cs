using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// How the processes and bars of a Gantt plot are drawn, and where their labels sit.
/// </summary>
public sealed class GanttPlotProcessStyle(IBrush fillBrush, Pen borderPen, Line line, Color fontFill, double lineThickness, int zOrder, HorizontalAlignment labelHA, VerticalAlignment labelVA)
{
    public IBrush Fill { get; } = fillBrush;

    public Pen Stroke { get; } = borderPen;

    public Line BorderDashStyle { get; } = line;

    public int ZOrder { get; } = zOrder;

    public HorizontalAlignment LabelHorizontalAlignment { get; } = labelHA;

    public VerticalAlignment LabelVerticalAlignment { get; } = labelVA;
}
