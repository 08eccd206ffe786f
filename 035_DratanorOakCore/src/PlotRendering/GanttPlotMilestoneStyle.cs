using Dratanor.Elements.Primitives;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// How the milestones of a Gantt plot are drawn: a marker as large as the label font, and a dashed
/// line through the plot in the colour of the marker.
/// </summary>
public sealed class GanttPlotMilestoneStyle(IBrush fillBrush, Pen borderPen, Color fontFill, double lineThickness, int zOrder, MarkerKind markerKind, double labelFontSize)
{
    public IBrush Fill { get; } = fillBrush;

    public Pen Stroke { get; } = borderPen;

    public Color LineColor { get; } = fontFill;

    public double LineThickness { get; } = lineThickness;

    public int ZOrder { get; } = zOrder;

    public MarkerKind MarkerKind { get; } = markerKind;

    public double Size { get; } = labelFontSize;
}
