/*
 * Immutable ellipse shape artifact placed by Bounds. The constructor rejects NaN or infinite
 * bounds and fixes the border style to solid. BuildHash writes the type byte, bounds, fill and
 * stroke, and GetDrawBounds adds half the stroke thickness around Bounds.
 */
using System;
using System.Buffers;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts;

public sealed class EllipseArtifact : IShapeArtifact
{
    private const byte c_typeIdentifier = 15;

    public EllipseArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, object? data = null)
    {
        if (Rectangle.IsNaN(bounds))
        {
            throw new ArgumentException("Cannot be NaN", nameof(bounds));
        }
        if (Rectangle.IsInfinity(bounds))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(bounds));
        }

        Bounds = bounds;
        ZOrder = zOrder;
        Fill = fill;
        Stroke = stroke;
        Data = data;
        // No constructor parameter sets the border style, so every ellipse built here has
        // Line.Solid.
        BorderStyle = Line.Solid;
    }

    public Line BorderStyle { get; }

    public Rectangle Bounds { get; }

    public object? Data { get; }

    public IBrush Fill { get; }

    public Pen Stroke { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder writer)
    {
        writer.Write(c_typeIdentifier);
        writer.Write(Bounds);
        writer.Write(Fill);
        writer.Write(Stroke);
        if (!BorderStyle.IsSolid)
        {
            writer.Write(BorderStyle);
        }
    }

    /// <summary>
    /// Inflates by Stroke.Thickness / 2; for example, a thickness of 4 grows the bounds by 2.
    /// </summary>
    public Rectangle GetDrawBounds() => Bounds.Inflate(Stroke.Thickness / 2.0f);
}
