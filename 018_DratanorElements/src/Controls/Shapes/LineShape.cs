/*
 * Draws a straight line between two points given relative to the control's bounds. It derives from
 * Control rather than Shape, so it uses its own Stroke and Thickness instead of a brush and
 * border. Start, end, thickness, stroke colour and dash pattern sit in an immutable Node that the
 * extension methods copy with one value changed. MeasureControl sizes the control to reach the
 * farther endpoint plus half the stroke, and RenderControl offsets both points by the bounds
 * origin.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class LineShape : Control
{
    /// <summary>
    /// Builds on the inherited DefaultStack, and the new Node starts with thickness 1, black stroke
    /// and Line.Solid.
    /// </summary>
    public static LineShape Create(Point start, Point end)
    {
        return new LineShape(DefaultStack.Add(Node.Create(start, end)));
    }

    /// <summary>
    /// The Line Node is read from the same argument that the base receives through GetBaseArgument.
    /// </summary>
    public LineShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        LineShapeNode = arg.GetNode<Node>();
    }

    public Line DashPattern => LineShapeNode.DashPattern;
    public Point End => LineShapeNode.End;

    internal Node LineShapeNode { get; }

    public Point Start => LineShapeNode.Start;
    public Color Stroke => LineShapeNode.Stroke;
    public double Thickness => LineShapeNode.Thickness;

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new LineShape(arg);
    }

    /// <summary>
    /// A passed Line Node replaces the current one, and otherwise the current one is kept.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? LineShapeNode);
    }

    /// <summary>
    /// The available size is ignored. Width and height are the largest endpoint coordinates,
    /// clamped at 0, so negative coordinates never add size.
    /// </summary>
    protected override (Size size, object data) MeasureControl(Size availableSize)
    {
        var width = Math.Max(0, Math.Max(Start.X, End.X));
        var height = Math.Max(0, Math.Max(Start.Y, End.Y));

        // Half the thickness is added across the line's main direction. For example, (0,5) to
        // (100,5) with thickness 4 is mostly horizontal, so the size is 100 by 7. When the X and Y
        // spans are equal, width gets the extra.
        if (Math.Abs(Start.X - End.X) > Math.Abs(Start.Y - End.Y))
        {
            height += Thickness / 2;
        }
        else
        {
            width += Thickness / 2;
        }

        return (new Size(width, height), null);
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        // Node points are relative, so they are shifted by the bounds origin. For example, bounds
        // at (10,20) turn Start (0,5) into (10,25).
        var start = new Point(bounds.X + Start.X, bounds.Y + Start.Y);
        var end = new Point(bounds.X + End.X, bounds.Y + End.Y);

        // Both ends use flat caps.
        yield return new LineArtifact(start, end, ZOrder, DashPattern, Thickness, Stroke, LineCap.Flat, LineCap.Flat);
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create(Point start, Point end)
        {
            return new Node(start, end, 1, Colors.Black, Line.Solid);
        }

        public Node(Point start, Point end, double thickness, Color stroke, Line dashPattern)
        {
            Start = start;
            End = end;
            Thickness = thickness;
            Stroke = stroke;
            DashPattern = dashPattern;
        }

        public Line DashPattern { get; }
        public Point End { get; }
        public Point Start { get; }
        public Color Stroke { get; }
        public double Thickness { get; }

        /// <summary>
        /// Each With method copies all five values and replaces one of them.
        /// </summary>
        internal Node WithDashPattern(Line dashPattern)
        {
            return new Node(Start, End, Thickness, Stroke, dashPattern);
        }

        internal Node WithEnd(Point end)
        {
            return new Node(Start, end, Thickness, Stroke, DashPattern);
        }

        internal Node WithStart(Point start)
        {
            return new Node(start, End, Thickness, Stroke, DashPattern);
        }

        internal Node WithStroke(Color stroke)
        {
            return new Node(Start, End, Thickness, stroke, DashPattern);
        }

        internal Node WithThickness(double thickness)
        {
            return new Node(Start, End, thickness, Stroke, DashPattern);
        }
    }
}

public static class LineShapeExtensions
{
    public static T WithDashPattern<T>(this T self, Line dashPattern) where T : LineShape
    {
        var node = self.LineShapeNode
                       .WithDashPattern(dashPattern);
        return self.WithNode(node);
    }

    public static T WithStroke<T>(this T self, Color stroke) where T : LineShape
    {
        var node = self.LineShapeNode
                       .WithStroke(stroke);
        return self.WithNode(node);
    }

    /// <summary>
    /// Sets the stroke width, which also changes how much MeasureControl adds across the line.
    /// </summary>
    public static T WithThickness<T>(this T self, double thickness) where T : LineShape
    {
        var node = self.LineShapeNode
                       .WithThickness(thickness);
        return self.WithNode(node);
    }
}
