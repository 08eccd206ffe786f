/*
 * Immutable record for one plotted dumbbell value, holding its location, style, label, clipping,
 * category and series indices, and a syntax node path. The constructor rejects a NaN coordinate
 * before any property is set.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record DumbbellPoint : IValuePoint, IMarkerValuePoint
{
    public DumbbellPoint(
        Point location,
        DumbbellPlotElementStyle style,
        ChartLabel label,
        ClippingLocation clipping,
        int categoryIndex,
        int seriesIndex,
        ISyntaxNodePath nodeKey
        )
    {
        // Either coordinate being NaN throws ArgumentException naming location. Infinite values
        // are not checked and are accepted.
        if (double.IsNaN(location.X) || double.IsNaN(location.Y))
        {
            throw new ArgumentException("Cannot be NaN", nameof(location));
        }

        Style = style;
        Label = label;
        Location = location;
        CategoryIndex = categoryIndex;
        SeriesIndex = seriesIndex;
        Clipping = clipping;
        NodeKey = nodeKey;
    }

    public int CategoryIndex { get; }
    public ClippingLocation Clipping { get; }
    public ChartLabel Label { get; }
    public Point Location { get; }
    public ISyntaxNodePath NodeKey { get; }
    /// <summary>
    /// NodePath is an alias of NodeKey, so both always return the same path.
    /// </summary>
    public ISyntaxNodePath NodePath => NodeKey;
    public int SeriesIndex { get; }
    public DumbbellPlotElementStyle Style { get; }
    /// <summary>
    /// The explicit implementation gives IMarkerValuePoint callers this dumbbell style as an
    /// IMarkerElementStyle.
    /// </summary>
    IMarkerElementStyle IMarkerValuePoint.Style => Style;
}
