using System.Collections.Immutable;

using Grunt.Chromatics;

using Dratanor.Serialization.Composites;

using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Serialization.Serializers;

public class MultiPathGeometrySerializer : CompositeSerializer<MultiPathGeometry>
{
    /// <summary>
    /// Tags are the stored identity of each member, so a tag must never be renumbered or reused
    /// once data has been written.
    /// </summary>
    protected override void Configure()
    {
        // SkipConstructor is set so reading does not run the type's constructor before the members
        // are filled.
        SkipConstructor = true;

        RegisterMember<ImmutableArray<MultiPathGeometryItem>>(tag: 0, name: nameof(MultiPathGeometry.Children));
        RegisterMember<Size>(tag: 1, name: nameof(MultiPathGeometry.Size));
    }
}

public class MultiPathGeometryItemSerializer : CompositeSerializer<MultiPathGeometryItem>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<PathGeometry>(tag: 0, name: nameof(MultiPathGeometryItem.PathGeometry));

        // Tags 1 to 4 hold the fill and stroke settings that go with the path geometry in tag 0.
        RegisterMember<Color>(tag: 1, name: nameof(MultiPathGeometryItem.Color));
        RegisterMember<double>(tag: 2, name: nameof(MultiPathGeometryItem.StrokeWidth));
        RegisterMember<Color>(tag: 3, name: nameof(MultiPathGeometryItem.StrokeColor));
        RegisterMember<PenLineJoin>(tag: 4, name: nameof(MultiPathGeometryItem.PenLineJoin));
    }
}

public class PathGeometrySerializer : CompositeSerializer<PathGeometry>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<ImmutableArray<Figure>>(tag: 0, name: nameof(PathGeometry.Figures));
        RegisterMember<FillRule>(tag: 1, name: nameof(PathGeometry.FillRule));
        RegisterMember<double>(tag: 2, name: nameof(PathGeometry.Width));
        RegisterMember<double>(tag: 3, name: nameof(PathGeometry.Height));
    }
}

public class FigureSerializer : CompositeSerializer<Figure>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<bool>(tag: 0, name: nameof(Figure.IsClosed));
        RegisterMember<bool>(tag: 1, name: nameof(Figure.IsFilled));
        // Segments are stored through the ISegment interface, so each concrete segment type below
        // needs its own registered serializer.
        RegisterMember<ImmutableArray<ISegment>>(tag: 2, name: nameof(Figure.Segments));
    }
}

public class QuadraticBezierSegmentSerializer : CompositeSerializer<QuadraticBezierSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<Point>(tag: 0, name: nameof(QuadraticBezierSegment.StartPoint));
        RegisterMember<Point>(tag: 1, name: nameof(QuadraticBezierSegment.ControlPoint));
        RegisterMember<Point>(tag: 2, name: nameof(QuadraticBezierSegment.EndPoint));
    }
}

public class LineSegmentSerializer : CompositeSerializer<LineSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<Point>(tag: 0, name: nameof(LineSegment.StartPoint));
        RegisterMember<Point>(tag: 1, name: nameof(LineSegment.EndPoint));
    }
}

public class BezierSegmentSerializer : CompositeSerializer<BezierSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<Point>(tag: 0, name: nameof(BezierSegment.StartPoint));
        RegisterMember<Point>(tag: 1, name: nameof(BezierSegment.ControlPoint1));
        RegisterMember<Point>(tag: 2, name: nameof(BezierSegment.ControlPoint2));
        RegisterMember<Point>(tag: 3, name: nameof(BezierSegment.EndPoint));
    }
}

public class ArcSegmentSerializer : CompositeSerializer<ArcSegment>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        // Member tags follow the path order: start point, arc size and rotation, sweep and
        // large-arc flags, then end point.
        RegisterMember<Point>(tag: 0, name: nameof(ArcSegment.StartPoint));
        RegisterMember<Size>(tag: 1, name: nameof(ArcSegment.Size));
        RegisterMember<double>(tag: 2, name: nameof(ArcSegment.RotationAngle));
        RegisterMember<SweepDirection>(tag: 3, name: nameof(ArcSegment.SweepDirection));
        RegisterMember<bool>(tag: 4, name: nameof(ArcSegment.IsLargeArc));
        RegisterMember<Point>(tag: 5, name: nameof(ArcSegment.EndPoint));
    }
}

public class SizeSerializer : CompositeSerializer<Size>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<double>(tag: 0, name: nameof(Size.Width));
        RegisterMember<double>(tag: 1, name: nameof(Size.Height));
    }
}

public class PointSerializer : CompositeSerializer<Point>
{
    protected override void Configure()
    {
        SkipConstructor = true;

        RegisterMember<double>(tag: 0, name: nameof(Point.X));
        RegisterMember<double>(tag: 1, name: nameof(Point.Y));
    }
}
