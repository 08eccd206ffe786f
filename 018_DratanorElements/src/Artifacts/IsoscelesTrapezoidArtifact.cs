/*
 * Immutable isosceles-trapezoid shape artifact whose outer rectangle is Bounds. The constructor
 * rejects only NaN or infinite bounds, fixes the border to solid, and stores Orientation and
 * NarrowPercentage exactly as given, with no range check. BuildHash writes the type byte, bounds,
 * fill, stroke, narrow percentage and orientation. GetDrawBounds pads Bounds by half the stroke
 * thickness.
 */
using System;
using System.Buffers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Visuals;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts;

public class IsoscelesTrapezoidArtifact : IShapeArtifact
{
    private const byte c_typeIdentifier = 32;

    public IsoscelesTrapezoidArtifact(Rectangle bounds, int zOrder, Position orientation, double narrowPercentage, IBrush fill, Pen stroke)
    {
        if (Rectangle.IsNaN(bounds))
        {
            throw new ArgumentException("Cannot be NaN", nameof(bounds));
        }
        if (Rectangle.IsInfinity(bounds))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(bounds));
        }

        Orientation = orientation;
        NarrowPercentage = narrowPercentage;
        Bounds = bounds;
        ZOrder = zOrder;
        Fill = fill;
        Stroke = stroke;
        BorderStyle = Line.Solid;
    }

    public Line BorderStyle { get; }

    public Rectangle Bounds { get; }

    public object? Data => null;

    public IBrush Fill { get; }

    public double NarrowPercentage { get; }

    public Position Orientation { get; }

    public Pen Stroke { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder writer)
    {
        writer.Write(c_typeIdentifier);
        writer.Write(Bounds);
        writer.Write(Fill);
        writer.Write(Stroke);
        // NarrowPercentage and Orientation are hashed, so changing either one produces a different
        // hash even when the bounds and brushes are identical.
        writer.Write(NarrowPercentage);
        writer.Write(Orientation);
        if (!BorderStyle.IsSolid)
        {
            writer.Write(BorderStyle);
        }
    }

    public Rectangle GetDrawBounds() => Bounds.Inflate(Stroke.Thickness / 2.0f);
}
