/*
 * Describes a ring or ring segment and turns it into a vector path when it is rendered. All
 * settings live in an immutable nested Node. The public getters read through that Node, and each
 * extension method builds a changed Node and passes it to WithNode. RenderControl calls
 * GetGeometry, which produces one of two outlines inside a square of side UnitSize centred at
 * (UnitSize/2, UnitSize/2): a closed four-arc outline for a partial ring, or two concentric
 * circles when the span reaches 360 degrees. Angles are in degrees, with 0 pointing toward smaller
 * Y and 90 toward larger X.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using System.Collections.Generic;
using System;

namespace Dratanor.Elements.Controls.Shapes;

public class DonutShape : Shape
{
    /// <summary>
    /// Built once in the static constructor, and Create returns this same object on every call.
    /// </summary>
    private static DonutShape s_defaultInstance;

    public static ElementNodeArgument DefaultStack { get; }

    /// <summary>
    /// DefaultStack has to be assigned before the default instance is built, because the
    /// constructor reads the Node out of that argument.
    /// </summary>
    static DonutShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create());

        s_defaultInstance = new DonutShape(DefaultStack);
    }

    public static DonutShape Create()
    {
        return s_defaultInstance;
    }

    /// <summary>
    /// The Donut Node is read from the same argument whose base part goes through GetBaseArgument,
    /// so the argument has to carry one.
    /// </summary>
    public DonutShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        DonutShapeNode = arg.GetNode<Node>();
    }

    internal Node DonutShapeNode { get; }
    public double EndAngle => DonutShapeNode.EndAngle;
    public DonutCornerStyle EndCornerStyle => DonutShapeNode.EndCornerStyle;
    public double Radius => DonutShapeNode.Radius;
    public double StartAngle => DonutShapeNode.StartAngle;
    public DonutCornerStyle StartCornerStyle => DonutShapeNode.StartCornerStyle;
    public double Thickness => DonutShapeNode.Thickness;
    public double UnitSize => DonutShapeNode.UnitSize;

    /// <summary>
    /// Half the thickness, so a rounded cap is a semicircle whose chord spans the ring width. For
    /// example, Thickness 20 gives 10.
    /// </summary>
    public double CalculateCornerRadius()
    {
        return Thickness / 2;
    }

    /// <summary>
    /// Returns atan(cornerRadius / Radius) converted to degrees. For Radius 40 and cornerRadius 10
    /// that is atan(0.25), about 14.04 degrees. GetGeometry trims each rounded end by this angle to
    /// make room for the cap.
    /// </summary>
    public double CalculateRoundedCornerAngleDisplacement(double cornerRadius)
    {
        return Math.Atan(cornerRadius / Radius) / Math.PI * 180;
    }

    /// <summary>
    /// Builds a DonutShape from the given argument. The cast through object lets it be returned as
    /// the generic T, so T has to be DonutShape or a type it derives from, or the cast fails at run
    /// time.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new DonutShape(arg);
    }

    /// <summary>
    /// Converts a polar position to a point, with the angle in degrees. For example, start (50,50)
    /// with angle 90 and radius 10 gives (60,50), and angle 0 with radius 10 gives (50,40).
    /// </summary>
    protected Point CreatePoint(Point start, double angle, double radius)
    {
        var x = start.X + Math.Sin(angle / 180.0 * Math.PI) * radius;
        var y = start.Y - Math.Cos(angle / 180.0 * Math.PI) * radius;

        return new Point(x, y);
    }

    /// <summary>
    /// Works on local copies of the angles so that the cap trimming never touches the Node.
    /// </summary>
    public PathGeometry GetGeometry()
    {
        var r = Radius;
        var sa = StartAngle;
        var ea = EndAngle;
        var roundStart = StartCornerStyle == DonutCornerStyle.Rounded;
        var roundEnd = EndCornerStyle == DonutCornerStyle.Rounded;

        // A span of 360 degrees or more goes straight to the full-circle path, so corner styles
        // have no effect there.
        if (ea - sa >= 360)
        {
            return GetFullCircleGeometry(r, Thickness / 2.0, sa);
        }

        // The ring's two edges lie at radius r - hT and r + hT.
        var hT = Thickness / 2.0;
        var leftCornerRadius = 0.0;
        var rightCornerRadius = 0.0;

        // The cap radius and its angle are computed once, even when only one end is rounded.
        if (roundStart | roundEnd)
        {
            var cornerRadius = CalculateCornerRadius();
            var cornerRadiusDisplacement = CalculateRoundedCornerAngleDisplacement(cornerRadius);

            if (roundStart)
            {
                leftCornerRadius = cornerRadius;
                // The start moves forward by the cap angle.
                sa += cornerRadiusDisplacement;
            }

            if (roundEnd)
            {
                rightCornerRadius = cornerRadius;
                // The end is pulled back by the same angle, but never below the already moved
                // start, so a span too narrow for both caps collapses to zero. For example, sa 0
                // and ea 20 with a displacement of 14.04 give sa 14.04 and ea max(14.04, 5.96) =
                // 14.04.
                ea = Math.Max(sa, ea - cornerRadiusDisplacement);
            }
        }

        // Decided from the trimmed span. For example, sa 0 and ea 200 with both ends rounded and a
        // displacement of 14.04 give 171.92, so the flag is off.
        var largeArc = ea - sa > 180;
        // This is the centre of the UnitSize square that the PathGeometry below declares.
        var c = new Point(UnitSize / 2.0, UnitSize / 2.0);

        // The four corners sit at the trimmed start and end angles, two at radius r - hT and two
        // at r + hT.
        var outerStart = CreatePoint(c, sa, r - hT);
        var innerStart = CreatePoint(c, sa, r + hT);
        var innerEnd = CreatePoint(c, ea, r + hT);
        var outerEnd = CreatePoint(c, ea, r - hT);

        // The capacity must equal the final count of four, because MoveToImmutable throws when
        // Count differs from Capacity.
        var segments = ImmutableArray.CreateBuilder<ISegment>(4);

        // The outline first crosses the ring at the start using the start cap radius, which is 0
        // when that end is not Rounded.
        segments.Add(new ArcSegment(outerStart, innerStart, new Size(leftCornerRadius, leftCornerRadius), 0, SweepDirection.Clockwise, false));
        // It then runs clockwise along radius r + hT to the end angle.
        segments.Add(new ArcSegment(innerStart, innerEnd, new Size(r + hT, r + hT), 0, SweepDirection.Clockwise, largeArc));
        // It crosses back to r - hT with the end cap radius.
        segments.Add(new ArcSegment(innerEnd, outerEnd, new Size(rightCornerRadius, rightCornerRadius), 0, SweepDirection.Clockwise, false));
        // It closes by running counterclockwise along r - hT to the first point, and largeArc is
        // shared with the opposite edge because both span the same angle.
        segments.Add(new ArcSegment(outerEnd, outerStart, new Size(r - hT, r - hT), 0, SweepDirection.Counterclockwise, largeArc));

        var figures = ImmutableArray.Create(new Figure(true, true, segments.MoveToImmutable()));
        var geo = new PathGeometry(FillRule.EvenOdd, figures, UnitSize, UnitSize);

        return geo;
    }

    /// <summary>
    /// Each circle is split into two 180-degree arcs, from startAngle to startAngle + 180 and back,
    /// so no single arc starts and ends at the same point. The outer circle runs clockwise and the
    /// inner one counterclockwise. Under EvenOdd filling, the inner disk is enclosed twice and
    /// stays empty, which leaves only the ring filled.
    /// </summary>
    private PathGeometry GetFullCircleGeometry(double radius, double halfThickness, double startAngle)
    {
        var c = new Point(UnitSize / 2.0, UnitSize / 2.0);
        var eAngle = startAngle + 180;
        var r = radius + halfThickness;
        var ir = radius - halfThickness;
        var rs = new Size(r, r);
        var irs = new Size(ir, ir);
        var start = CreatePoint(c, startAngle, r);
        var end = CreatePoint(c, eAngle, r);
        var istart = CreatePoint(c, startAngle, ir);
        var iend = CreatePoint(c, eAngle, ir);

        var outerSegment1 = ImmutableArray.Create<ISegment>(
            new ArcSegment(start, end, rs, 0.0, SweepDirection.Clockwise, false),
            new ArcSegment(end, start, rs, 0.0, SweepDirection.Clockwise, false));

        var outerSegment2 = ImmutableArray.Create<ISegment>(
            new ArcSegment(istart, iend, irs, 0.0, SweepDirection.Counterclockwise, false),
            new ArcSegment(iend, istart, irs, 0.0, SweepDirection.Counterclockwise, false));

        var outerFigures = ImmutableArray.Create(
            new Figure(true, true, outerSegment1),
            new Figure(true, true, outerSegment2));

        var geo = new PathGeometry(FillRule.EvenOdd, outerFigures, UnitSize, UnitSize);

        return geo;
    }

    /// <summary>
    /// Passing a Donut Node swaps it in. Any other node is left to the base, and the current Donut
    /// Node is appended unchanged.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? DonutShapeNode);
    }

    /// <summary>
    /// The geometry is rebuilt on every render from the current Node. It is filled with
    /// BackgroundBrush and outlined with a pen made from BorderColor and Border.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        var geo = GetGeometry();
        var a = PathArtifact.CreateUniformStretched(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border), geo);

        yield return a;
    }

    /// <summary>
    /// Immutable: each With method copies all seven values and replaces exactly one of them.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            // Default: all sizes and angles are 0 and both corners are Rounded.
            return new Node(0, 0, 0, DonutCornerStyle.Rounded, DonutCornerStyle.Rounded, 0, 0);
        }

        public Node(double startAngle, double endAngle, double thickness, DonutCornerStyle startCornerStyle, DonutCornerStyle endCornerStyle, double radius, double unitSize)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
            Thickness = thickness;
            StartCornerStyle = startCornerStyle;
            EndCornerStyle = endCornerStyle;
            Radius = radius;
            UnitSize = unitSize;
        }

        public double EndAngle { get; }
        public DonutCornerStyle EndCornerStyle { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public DonutCornerStyle StartCornerStyle { get; }
        public double Thickness { get; }
        public double UnitSize { get; }

        internal Node WithEndAngle(double endAngle)
        {
            return new Node(StartAngle, endAngle, Thickness, StartCornerStyle, EndCornerStyle, Radius, UnitSize);
        }

        internal Node WithEndCornerStyle(DonutCornerStyle endCornerStyle)
        {
            return new Node(StartAngle, EndAngle, Thickness, StartCornerStyle, endCornerStyle, Radius, UnitSize);
        }

        internal Node WithRadius(double radius)
        {
            return new Node(StartAngle, EndAngle, Thickness, StartCornerStyle, EndCornerStyle, radius, UnitSize);
        }

        internal Node WithStartAngle(double startAngle)
        {
            return new Node(startAngle, EndAngle, Thickness, StartCornerStyle, EndCornerStyle, Radius, UnitSize);
        }

        internal Node WithStartCornerStyle(DonutCornerStyle startCornerStyle)
        {
            return new Node(StartAngle, EndAngle, Thickness, startCornerStyle, EndCornerStyle, Radius, UnitSize);
        }

        internal Node WithThickness(double thickness)
        {
            return new Node(StartAngle, EndAngle, thickness, StartCornerStyle, EndCornerStyle, Radius, UnitSize);
        }

        internal Node WithUnitSize(double unitSize)
        {
            return new Node(StartAngle, EndAngle, Thickness, StartCornerStyle, EndCornerStyle, Radius, unitSize);
        }
    }
}

public static class DonutShapeExtensions
{
    /// <summary>
    /// Sets the start and end corner styles together by chaining both With calls into one Node.
    /// </summary>
    public static T WithCornerStyle<T>(this T self, DonutCornerStyle cornerStyle) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithStartCornerStyle(cornerStyle)
                       .WithEndCornerStyle(cornerStyle);

        return self.WithNode(node);
    }

    public static T WithDonutThickness<T>(this T self, double thickness) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithThickness(thickness);
        return self.WithNode(node);
    }

    public static T WithEndAngle<T>(this T self, double endAngle) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithEndAngle(endAngle);
        return self.WithNode(node);
    }

    public static T WithEndCornerStyle<T>(this T self, DonutCornerStyle endCornerStyle) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithEndCornerStyle(endCornerStyle);
        return self.WithNode(node);
    }

    public static T WithRadius<T>(this T self, double radius) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithRadius(radius);
        return self.WithNode(node);
    }

    public static T WithStartAngle<T>(this T self, double startAngle) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithStartAngle(startAngle);
        return self.WithNode(node);
    }

    public static T WithStartCornerStyle<T>(this T self, DonutCornerStyle startCornerStyle) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithStartCornerStyle(startCornerStyle);
        return self.WithNode(node);
    }

    public static T WithUnitSize<T>(this T self, double unitSize) where T : DonutShape
    {
        var node = self.DonutShapeNode
                       .WithUnitSize(unitSize);
        return self.WithNode(node);
    }
}
