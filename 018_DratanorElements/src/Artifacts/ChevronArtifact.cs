/*
 * Describes a chevron as an immutable shape artifact: a band with a pointed tip on one side and,
 * unless flat, a matching notch on the other. The Create overloads fill in a solid border and a
 * left-to-right direction where these are omitted, and all of them go through the private
 * constructor, which rejects negative skew and NaN or infinite bounds. BuildHash feeds the
 * identifying fields into an ArtifactHashBuilder. GetDrawBounds widens Bounds by the tip and the
 * stroke, and WriteChevronPoints picks one of four static point writers by Direction to fill a
 * caller-supplied span with the outline.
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

public sealed class ChevronArtifact : IShapeArtifact
{
    /// <summary>
    /// Written first by BuildHash so that hashes of different artifact kinds start with different
    /// bytes; the artifact classes alongside this one each use a different value.
    /// </summary>
    private const byte c_typeIdentifier = 31;

    /// <summary>
    /// Shortest overload: the border defaults to Line.Solid and the direction to LeftToRight.
    /// </summary>
    public static ChevronArtifact Create(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        double skew,
        bool flat)
    {
        return new ChevronArtifact(bounds, zOrder, fill, stroke, Line.Solid, ShapeDirection.LeftToRight, skew, flat);
    }

    /// <summary>
    /// Takes an explicit border style; the direction still defaults to LeftToRight.
    /// </summary>
    public static ChevronArtifact Create(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        Line borderStyle,
        double skew,
        bool flat)
    {
        return new ChevronArtifact(bounds, zOrder, fill, stroke, borderStyle, ShapeDirection.LeftToRight, skew, flat);
    }

    public static ChevronArtifact Create(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        Line borderStyle,
        ShapeDirection direction,
        double skew,
        bool flat
        )
    {
        return new ChevronArtifact(bounds, zOrder, fill, stroke, borderStyle, direction, skew, flat);
    }

    /// <summary>
    /// Skew is how far the tip reaches beyond Bounds and how far the notch cuts into it. Zero is
    /// allowed: the tip and notch then lie on the rectangle's edges and the outline is a plain
    /// rectangle.
    /// </summary>
    private ChevronArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, Line borderStyle, ShapeDirection direction, double skew, bool flat)
    {
        // A negative skew would move the tip inward, so it is rejected before anything is stored.
        if (skew < 0.0d)
        {
            throw new ArgumentOutOfRangeException(nameof(skew));
        }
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
        BorderStyle = borderStyle;
        Direction = direction;
        Skew = skew;
        Flat = flat;
    }

    public Line BorderStyle { get; }

    public Rectangle Bounds { get; }

    public object? Data => null;

    public ShapeDirection Direction { get; }

    public IBrush Fill { get; }

    public bool Flat { get; }

    public double Skew { get; }

    public Pen Stroke { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder writer)
    {
        writer.Write(c_typeIdentifier);
        writer.Write(Bounds);
        writer.Write(Fill);
        writer.Write(Stroke);
        writer.Write(Flat);
        writer.Write(Skew);

        // Direction and border style are written only when they differ from the defaults the
        // Create overloads supply, so default values add no bytes. ZOrder is not part of the hash.
        if (Direction != ShapeDirection.LeftToRight)
        {
            writer.Write(Direction);
        }
        if (!BorderStyle.IsSolid)
        {
            writer.Write(BorderStyle);
        }
    }

    public Rectangle GetDrawBounds()
    {
        Rectangle rectangle2;
        // The tip extends past Bounds by Skew on the side it points to. For example, Bounds (10,
        // 20, 100, 40) with Skew 15 and RightToLeft gives (-5, 20, 115, 40). The default arm
        // covers LeftToRight and any other Direction value, the same way WriteChevronPoints does.
        switch(Direction) {
            default:
                rectangle2 = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width + Skew, Bounds.Height);
                break;
            case ShapeDirection.RightToLeft:
                rectangle2 = new Rectangle(Bounds.X - Skew, Bounds.Y, Bounds.Width + Skew, Bounds.Height);
                break;
            case ShapeDirection.TopToBottom:
                rectangle2 = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + Skew);
                break;
            case ShapeDirection.BottomToTop:
                rectangle2 = new Rectangle(Bounds.X, Bounds.Y - Skew, Bounds.Width, Bounds.Height + Skew);
                break;
        }
        // The skew-extended rectangle is then grown through Inflate by the full stroke thickness.
        return rectangle2.Inflate(Stroke.Thickness);
    }

    /// <summary>
    /// For bounds (0, 0, 100, 40) and skew 10 this writes (0,0), (100,0), the tip (110,20),
    /// (100,40), (0,40) and, when not flat, the notch (10,20). It returns the number of points
    /// written, 5 or 6, and the span must hold at least that many.
    /// </summary>
    internal static int WriteLeftToRightPoints(Span<Point> points, Rectangle bounds, bool flat, double skew)
    {
        points[0] = new Point(bounds.X, bounds.Y);
        points[1] = new Point(bounds.X + bounds.Width, bounds.Y);
        points[2] = new Point(bounds.X + bounds.Width + skew, bounds.Y + bounds.Height / 2.0f);
        points[3] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        points[4] = new Point(bounds.X, bounds.Y + bounds.Height);

        // When flat, the notch is omitted, so the back edge runs straight from (X, Bottom) back to
        // the first point.
        if (!flat)
        {
            points[5] = new Point(bounds.X + skew, bounds.Y + bounds.Height / 2.0f);
            return 6;
        }
        else
        {
            return 5;
        }
    }

    /// <summary>
    /// Mirror of the left-to-right outline: it starts at the bottom-right corner, puts the tip at X
    /// - skew on the left and the notch at Right - skew.
    /// </summary>
    internal static int WriteRightToLeftPoints(Span<Point> points, Rectangle bounds, bool flat, double skew)
    {
        points[0] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        points[1] = new Point(bounds.X, bounds.Y + bounds.Height);
        points[2] = new Point(bounds.X - skew, bounds.Y + bounds.Height / 2.0f);
        points[3] = new Point(bounds.X, bounds.Y);
        points[4] = new Point(bounds.X + bounds.Width, bounds.Y);

        if (!flat)
        {
            points[5] = new Point(bounds.X + bounds.Width - skew, bounds.Y + bounds.Height / 2.0f);
            return 6;
        }
        else
        {
            return 5;
        }
    }

    /// <summary>
    /// Vertical variant pointing down: the tip is at the bottom centre, at Bottom + skew, and the
    /// notch is at the top centre, moved down by skew.
    /// </summary>
    internal static int WriteTopToBottomPoints(Span<Point> points, Rectangle bounds, bool flat, double skew)
    {
        points[0] = new Point(bounds.X + bounds.Width, bounds.Y);
        points[1] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        points[2] = new Point(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height + skew);
        points[3] = new Point(bounds.X, bounds.Y + bounds.Height);
        points[4] = new Point(bounds.X, bounds.Y);

        if (!flat)
        {
            points[5] = new Point(bounds.X + bounds.Width / 2.0f, bounds.Y + skew);
            return 6;
        }
        else
        {
            return 5;
        }
    }

    /// <summary>
    /// Pointing up: the tip is at the top centre, at Y - skew, and the notch is at the bottom
    /// centre, moved up by skew.
    /// </summary>
    internal static int WriteBottomToTopPoints(Span<Point> points, Rectangle bounds, bool flat, double skew)
    {
        points[0] = new Point(bounds.X, bounds.Y + bounds.Height);
        points[1] = new Point(bounds.X, bounds.Y);
        points[2] = new Point(bounds.X + bounds.Width / 2.0f, bounds.Y - skew);
        points[3] = new Point(bounds.X + bounds.Width, bounds.Y);
        points[4] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);

        if (!flat)
        {
            points[5] = new Point(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height - skew);
            return 6;
        }
        else
        {
            return 5;
        }
    }

    public void WriteChevronPoints(Span<Point> points, out int written)
    {
        // The helpers index up to points[4] or points[5] without checking, so a span shorter than
        // 5 (flat) or 6 is rejected here with ArgumentOutOfRangeException before any point is
        // written.
        if (points.Length < (Flat ? 5 : 6))
        {
            written = 0;
            throw new ArgumentOutOfRangeException(nameof(points), "The points span must have at least 5 or 6 points.");
        }

        // Uses the same Direction dispatch as GetDrawBounds; written receives the helper's count,
        // so callers should use only points[..written].
        switch (Direction)
        {
            default:
                written = WriteLeftToRightPoints(points, Bounds, Flat, Skew);
                break;
            case ShapeDirection.RightToLeft:
                written = WriteRightToLeftPoints(points, Bounds, Flat, Skew);
                break;
            case ShapeDirection.TopToBottom:
                written = WriteTopToBottomPoints(points, Bounds, Flat, Skew);
                break;
            case ShapeDirection.BottomToTop:
                written = WriteBottomToTopPoints(points, Bounds, Flat, Skew);
                break;
        }
    }
}
