/*
 * Holds the immutable style of one radar series: line color, thickness and dash, marker kind, fill
 * and size, area fill, smoothing and z-order. Styles compare by value, so two instances with the
 * same ten property values are equal and hash alike. They can therefore serve as dictionary keys
 * or be deduplicated.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RadarPlotElementStyle : IChartElementStyle
{
    /// <summary>
    /// zOrder defaults to 0, so styles built without it share one layer order.
    /// </summary>
    public RadarPlotElementStyle(Color lineColor, double lineThickness, MarkerKind markerKind, Color markerFill,
        uint markerWidth, uint markerHeight, Line lineDashStyle, bool smoothLine, Color fill,
        int zOrder = 0)
    {
        LineColor = lineColor;
        LineThickness = lineThickness;
        MarkerKind = markerKind;
        MarkerFill = markerFill;
        MarkerWidth = markerWidth;
        MarkerHeight = markerHeight;
        LineDashStyle = lineDashStyle;
        SmoothLine = smoothLine;
        Fill = fill;
        ZOrder = zOrder;
    }

    public Color Fill { get; }

    public Color LineColor { get; }

    public Line LineDashStyle { get; }

    public double LineThickness { get; }

    public Color MarkerFill { get; }

    public uint MarkerHeight { get; }

    public MarkerKind MarkerKind { get; }

    public uint MarkerWidth { get; }

    public bool SmoothLine { get; }

    public int ZOrder { get; }

    public override bool Equals(object? obj)
    {
        // Every property takes part in the comparison. Keep this list and GetHashCode in step, so
        // that styles which compare equal always produce equal hashes.
        return obj is RadarPlotElementStyle other &&
               Fill.Equals(other.Fill) &&
               LineColor.Equals(other.LineColor) &&
               EqualityComparer<Line>.Default.Equals(LineDashStyle, other.LineDashStyle) &&
               LineThickness == other.LineThickness &&
               MarkerFill.Equals(other.MarkerFill) &&
               MarkerHeight == other.MarkerHeight &&
               MarkerKind == other.MarkerKind &&
               MarkerWidth == other.MarkerWidth &&
               SmoothLine == other.SmoothLine &&
               ZOrder == other.ZOrder;
    }

    public override int GetHashCode()
    {
        // Hashes the same ten properties that Equals compares. The order differs from Equals,
        // which is harmless, since only agreement with Equals matters for hashing.
        var hash = new HashCode();
        hash.Add(Fill);
        hash.Add(LineColor);
        hash.Add(LineThickness);
        hash.Add(MarkerKind);
        hash.Add(MarkerFill);
        hash.Add(MarkerWidth);
        hash.Add(MarkerHeight);
        hash.Add(LineDashStyle);
        hash.Add(SmoothLine);
        hash.Add(ZOrder);
        return hash.ToHashCode();
    }
}
