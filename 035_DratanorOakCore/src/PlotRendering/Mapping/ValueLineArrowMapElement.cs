/*
 * Builds the arrow head for a value line and renders it as a single artifact. Create validates the
 * tip point and size, derives the head's half size and height through ArrowModule, and stores the
 * resulting geometry. Offset and Render both work from that stored geometry shifted by a vector.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class ValueLineArrowMapElement : IRenderableMapElement
{
    /// <summary>
    /// The head's angle, Math.PI / 6 (30 degrees), is used with the half size to derive the
    /// triangle height.
    /// </summary>
    private static readonly double s_arrowAngle = Math.PI / 6;

    private ArrowHeadData _arrowData;

    public static ValueLineArrowMapElement Create(Point point, Vector direction, double size, int zOrder, Color color)
    {
        point = point.ValidateArgument(nameof(point));
        // Sizes below 7 are rejected by validation. The value is halved, so a size of 10 gives a
        // half size of 5 for the triangle.
        var halfSize = size.ValidateArgument(nameof(size), min: 7) / 2d;
        var height = ArrowModule.CalculateTriangleHeight(halfSize, s_arrowAngle);

        return new ValueLineArrowMapElement(ArrowModule.CalculateArrowHeadResult(point, direction, height, halfSize), direction, halfSize, zOrder, color);
    }

    private ValueLineArrowMapElement(ArrowHeadData data, Vector direction, double halfSize, int zOrder, Color color)
    {
        HalfSize = halfSize;
        _arrowData = data;
        Direction = direction;
        ZOrder = zOrder;
        Color = color;
    }

    public Point ArrowTip { get; }

    public Rectangle BoundingBox => Bounds;

    /// <summary>
    /// Bounds and BoundingBox both come from the stored arrow geometry, and Primitives yields that
    /// same box as the only collision rectangle.
    /// </summary>
    public Rectangle Bounds => _arrowData.BoundingBox;

    public Color Color { get; }

    public Vector Direction { get; }

    public double HalfSize { get; }

    public IEnumerable<Rectangle> Primitives { get { yield return BoundingBox; } }

    public int ZOrder { get; }

    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    /// <summary>
    /// Returns a new element with shifted geometry and the same direction, size, z-order and color,
    /// leaving this one unchanged.
    /// </summary>
    public ValueLineArrowMapElement Offset(Vector offset) => new(_arrowData.Offset(offset), Direction, HalfSize, ZOrder, Color);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // The offset is applied at draw time and passed to ArrowModule.RenderArrowHead together
        // with the color and z-order.
        IRenderArtifact result = ArrowModule.RenderArrowHead(_arrowData.Offset(offset), Color, ZOrder);
        yield return result;
    }
}
