/*
 * Declares composite serializers for the vector path model, from MultiPathGeometry through its
 * items, PathGeometry, Figure and the segment classes down to Point and Size. Each Configure sets
 * SkipConstructor and registers members with numeric keys. The registered member types link the
 * classes together: a MultiPathGeometry holds items, each item holds a PathGeometry, which holds
 * Figures made of segments, and segments are built from Points and Sizes.
 */
using System.Collections.Immutable;

using Grunt.Chromatics;

using Dratanor.Serialization.Composites;

using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Serialization.Serializers;

public class MultiPathGeometrySerializer : CompositeSerializer<MultiPathGeometry>
{
    protected override void Configure()
    {
        // Every serializer in this file sets SkipConstructor before registering members. Keys
        // start at 0 and rise by one in registration order, so a new member should take the next
        // unused number.
        SkipConstructor = true;

        RegisterMember<ImmutableArray<MultiPathGeometryItem>>(0, nameof(MultiPathGeometry.Children));
        RegisterMember<Size>(1, nameof(MultiPathGeometry.Size));
    }
}

public class MultiPathGeometryItemSerializer : CompositeSerializer<MultiPathGeometryItem>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<PathGeometry>(0, nameof(MultiPathGeometryItem.PathGeometry));

        // Color and StrokeColor share the Color type and are told apart only by their keys, 1 and
        // 3; StrokeWidth sits between them at key 2.
        RegisterMember<Color>(1, nameof(MultiPathGeometryItem.Color));
        RegisterMember<double>(2, nameof(MultiPathGeometryItem.StrokeWidth));
        RegisterMember<Color>(3, nameof(MultiPathGeometryItem.StrokeColor));
        RegisterMember<PenLineJoin>(4, nameof(MultiPathGeometryItem.PenLineJoin));
    }
}

public class PathGeometrySerializer : CompositeSerializer<PathGeometry>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        // Here the extent is registered as two separate doubles, Width and Height, whereas
        // MultiPathGeometry registers a single Size.
        RegisterMember<ImmutableArray<Figure>>(0, nameof(PathGeometry.Figures));
        RegisterMember<FillRule>(1, nameof(PathGeometry.FillRule));
        RegisterMember<double>(2, nameof(PathGeometry.Width));
        RegisterMember<double>(3, nameof(PathGeometry.Height));
    }
}

public class FigureSerializer : CompositeSerializer<Figure>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<bool>(0, nameof(Figure.IsClosed));
        RegisterMember<bool>(1, nameof(Figure.IsFilled));
        // Segments is registered with the interface type ISegment as its element; the segment
        // classes below are the concrete types that have serializers in this file.
        RegisterMember<ImmutableArray<ISegment>>(2, nameof(Figure.Segments));
    }
}

public class QuadraticBezierSegmentSerializer : CompositeSerializer<QuadraticBezierSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        // The points are registered in curve order, start, control and then end, with keys 0 to 2.
        RegisterMember<Point>(0, nameof(QuadraticBezierSegment.StartPoint));
        RegisterMember<Point>(1, nameof(QuadraticBezierSegment.ControlPoint));
        RegisterMember<Point>(2, nameof(QuadraticBezierSegment.EndPoint));
    }
}

public class LineSegmentSerializer : CompositeSerializer<LineSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<Point>(0, nameof(LineSegment.StartPoint));
        RegisterMember<Point>(1, nameof(LineSegment.EndPoint));
    }
}

public class BezierSegmentSerializer : CompositeSerializer<BezierSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<Point>(0, nameof(BezierSegment.StartPoint));
        RegisterMember<Point>(1, nameof(BezierSegment.ControlPoint1));
        RegisterMember<Point>(2, nameof(BezierSegment.ControlPoint2));
        RegisterMember<Point>(3, nameof(BezierSegment.EndPoint));
    }
}

public class ArcSegmentSerializer : CompositeSerializer<ArcSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        // ArcSegment registers six members under keys 0 to 5, mixing Point, Size, double,
        // SweepDirection and bool; EndPoint takes the last key, 5.
        RegisterMember<Point>(0, nameof(ArcSegment.StartPoint));
        RegisterMember<Size>(1, nameof(ArcSegment.Size));
        RegisterMember<double>(2, nameof(ArcSegment.RotationAngle));
        RegisterMember<SweepDirection>(3, nameof(ArcSegment.SweepDirection));
        RegisterMember<bool>(4, nameof(ArcSegment.IsLargeArc));
        RegisterMember<Point>(5, nameof(ArcSegment.EndPoint));
    }
}

public class SizeSerializer : CompositeSerializer<Size>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        // Size and Point end the chain, each reducing to two doubles under keys 0 and 1.
        RegisterMember<double>(0, nameof(Size.Width));
        RegisterMember<double>(1, nameof(Size.Height));
    }
}

public class PointSerializer : CompositeSerializer<Point>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<double>(0, nameof(Point.X));
        RegisterMember<double>(1, nameof(Point.Y));
    }
}
