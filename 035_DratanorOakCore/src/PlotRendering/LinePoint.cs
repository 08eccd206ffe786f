/*
 * Defines the style record for line plot elements and an immutable plotted point of a line series.
 * The point carries its location, style, optional label, clipping values, indices and node key,
 * and is exposed both as a value point and as a marker value point. Points are never changed in
 * place: WithLabel and WithLocation build a copy with one value replaced, and the copy passes
 * through the same constructor checks.
 */
using System;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record LinePlotElementStyle(
    global::Grunt.Chromatics.Color LineColor, double LineThickness, MarkerKind MarkerKind, global::Grunt.Chromatics.Color MarkerFill,
    uint MarkerWidth, uint MarkerHeight, Dratanor.Elements.Primitives.Line LineDashStyle, bool SmoothLine,
    int ZOrder = 0) : IChartElementStyle, IMarkerElementStyle;

public sealed class LinePoint : IValuePoint, IMarkerValuePoint
{
    public LinePoint(Dratanor.Library.Geometry.Point location, LinePlotElementStyle style, ChartLabel? label,
        ClippingLocation valueClipping, ClippingLocation positionClipping, int categoryIndex,
        int seriesIndex,
        int internalIndex, ISyntaxNodePath nodeKey)
    {
        // NaN coordinates are rejected here, so copies made by WithLabel and WithLocation are
        // checked again; infinite coordinates are not rejected.
        if (double.IsNaN(location.X) || double.IsNaN(location.Y))
            throw new ArgumentException("Cannot be NaN", nameof(location));

        Style = style;
        Label = label;
        Location = location;
        CategoryIndex = categoryIndex;
        SeriesIndex = seriesIndex;
        InternalIndex = internalIndex;
        PositionClipping = positionClipping;
        ValueClipping = valueClipping;
        NodeKey = nodeKey;
    }

    /// <summary>
    /// Bitwise OR of both clipping values, so the result carries the flags of either kind of
    /// clipping.
    /// </summary>
    public ClippingLocation AnyClipping =>
        PositionClipping | ValueClipping;

    public int CategoryIndex { get; }

    public int InternalIndex { get; }

    public ChartLabel? Label { get; }

    public Dratanor.Library.Geometry.Point Location { get; }

    public ISyntaxNodePath NodeKey { get; }

    /// <summary>
    /// Explicit interface members expose NodeKey and the concrete style under the marker
    /// interface's member names.
    /// </summary>
    ISyntaxNodePath IMarkerValuePoint.NodePath => NodeKey;

    public ClippingLocation PositionClipping { get; }

    public int SeriesIndex { get; }

    public LinePlotElementStyle Style { get; }

    IMarkerElementStyle IMarkerValuePoint.Style => Style;

    public ClippingLocation ValueClipping { get; }

    public LinePoint WithLabel(ChartLabel? label)
    {
        return new LinePoint(Location, Style, label, ValueClipping, PositionClipping, CategoryIndex,
            SeriesIndex, InternalIndex, NodeKey);
    }

    public LinePoint WithLocation(Dratanor.Library.Geometry.Point location)
    {
        return new LinePoint(location, Style, Label, ValueClipping, PositionClipping, CategoryIndex,
            SeriesIndex, InternalIndex, NodeKey);
    }
}
