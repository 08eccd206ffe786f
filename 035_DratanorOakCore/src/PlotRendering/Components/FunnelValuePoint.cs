/*
 * Immutable record of one funnel bar: its validated rectangle, style, optional label, category and
 * series indices, series node path and raw value. The value is kept so that labels can choose
 * their vertical anchor.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class FunnelValuePoint : IValuePoint
{
    public FunnelValuePoint(Rectangle bounds, FunnelPlotElementStyle style, ChartLabel? label, int categoryIndex, int seriesIndex, ISyntaxNodePath nodeKey, double value)
    {
        Style = style;
        Label = label;
        // The bounds pass through Validation.ValidateArgument before they are stored.
        Bounds = Library.Validation.ValidateArgument(bounds);
        CategoryIndex = categoryIndex;
        SeriesIndex = seriesIndex;
        NodeKey = nodeKey;
        Value = value;
    }

    public Rectangle Bounds { get; }

    public int CategoryIndex { get; }

    public ChartLabel? Label { get; }

    public ISyntaxNodePath NodeKey { get; }

    public int SeriesIndex { get; }

    public FunnelPlotElementStyle Style { get; }

    public double Value { get; }
}
