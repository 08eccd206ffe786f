/*
 * Holds the read-only inputs for drawing one scatter series: its bounds, style, node path and
 * optional label.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class ScatterSeriesData
{
    /// <summary>
    /// Style and node key must not be null and throw ArgumentNullException otherwise; bounds is a
    /// value and label may be null.
    /// </summary>
    public ScatterSeriesData(Rectangle bounds, ScatterPlotElementStyle style, ISyntaxNodePath nodeKey, ChartLabel? label)
    {
        Bounds = bounds;
        Style = style ?? throw new ArgumentNullException(nameof(style));
        NodeKey = nodeKey ?? throw new ArgumentNullException(nameof(nodeKey));
        Label = label;
    }

    public Rectangle Bounds { get; }

    public ChartLabel? Label { get; }

    public ISyntaxNodePath NodeKey { get; }

    public ScatterPlotElementStyle Style { get; }
}
