/*
 * Static helpers for chart labels: they measure the space a label needs including a margin, render
 * a mapped label element with a zero offset and an empty clip rectangle, and copy a bar's solid
 * fill onto its label as a background when axis-break visuals are present.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;


namespace Dratanor.Oak.Core.PlotRendering;

public static class LabelRenderingResource
{
    /// <summary>
    /// A missing label takes no space at all, not even the margin; otherwise, with the default
    /// margin of 2, a label 12 high needs 14.
    /// </summary>
    public static double CalculateTotalLabelHeight(ChartLabel? label, double margin = 2)
    {
        if (label == null)
            return 0;
        return label.Size.Height + margin;
    }

    public static double CalculateTotalLabelWidth(ChartLabel? label, double margin = 2)
    {
        if (label == null)
            return 0;
        return label.Size.Width + margin;
    }

    public static IEnumerable<IRenderArtifact> RenderLabel(LabelMapElement labelPoint) =>
        labelPoint.Render(Vector.Zero, Rectangle.Empty);

    public static LabelMapElement StyleLabelPointBackgroundFill(BarPoint dataPoint,
        ImmutableArray<AxisBreakVisual> axisBreak, LabelMapElement labelPoint)
    {
        // Without axis breaks the label is returned unchanged; with breaks, only a solid-colour
        // bar fill is copied, and any other brush leaves the label as it is.
        if (axisBreak.IsEmpty)
            return labelPoint;
        if (dataPoint.Style.Fill is SolidColorBrush fill) return labelPoint.InjectBackgroundFill(fill.Color);
        return labelPoint;
    }
}
