/*
 * Draws an isosceles trapezoid whose orientation and narrow percentage live in an immutable nested
 * Node. The public Create builds a new shape on each call from Shape.DefaultStack plus a Node with
 * the given values. The extension methods copy the Node with one value changed and pass it to
 * WithNode. RenderControl hands both values unchanged to IsoscelesTrapezoidArtifact along with the
 * bounds, brush and pen.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class IsoscelesTrapezoidShape : Shape
{
    private static IsoscelesTrapezoidShape s_defaultInstance;

    public static ElementNodeArgument DefaultStack { get; }

    /// <summary>
    /// The class default is Position.Down with a narrow percentage of 0.75.
    /// </summary>
    static IsoscelesTrapezoidShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create(Position.Down, 0.75));

        s_defaultInstance = new IsoscelesTrapezoidShape(DefaultStack);
    }

    /// <summary>
    /// Unlike the other shapes' Create, this builds a fresh instance each time instead of returning
    /// the shared default one.
    /// </summary>
    public static IsoscelesTrapezoidShape Create(Position orientation, double narrowPercentage)
    {
        return new IsoscelesTrapezoidShape(CreateNode(orientation, narrowPercentage));
    }

    public IsoscelesTrapezoidShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        IsoscelesTrapezoidElementNode = arg.GetNode<Node>();
    }

    internal Node IsoscelesTrapezoidElementNode { get; }
    public double NarrowPercentage => IsoscelesTrapezoidElementNode.NarrowPercentage;
    public Position Orientation => IsoscelesTrapezoidElementNode.Orientation;

    /// <summary>
    /// The base stack comes from Shape, so it holds only the base nodes plus this Node.
    /// </summary>
    private static ElementNodeArgument CreateNode(Position orientation, double narrowPercentage)
    {
        return Shape.DefaultStack.Add(Node.Create(orientation, narrowPercentage));
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new IsoscelesTrapezoidShape(arg);
    }

    /// <summary>
    /// A passed Trapezoid Node replaces the current one, and any other node keeps the current one
    /// in the result.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? IsoscelesTrapezoidElementNode);
    }

    /// <summary>
    /// No geometry is computed here: orientation and narrow percentage go to the artifact as
    /// stored.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        yield return new IsoscelesTrapezoidArtifact(bounds, ZOrder, Orientation, NarrowPercentage, BackgroundBrush, Pen.Create(BorderColor, Border));
    }

    internal sealed class Node : IElementNode
    {
        public static Node Create(Position orientation, double narrowPercentage)
        {
            return new Node(orientation, narrowPercentage);
        }

        public Node(Position orientation, double narrowPercentage)
        {
            Orientation = orientation;
            NarrowPercentage = narrowPercentage;
        }

        public double NarrowPercentage { get; }
        public Position Orientation { get; }

        /// <summary>
        /// Returns a copy with only the percentage changed, and the orientation carries over.
        /// </summary>
        public Node WithNarrowPercentage(double narrowPercentage)
        {
            return new Node(Orientation, narrowPercentage);
        }

        public Node WithOrientation(Position orientation)
        {
            return new Node(orientation, NarrowPercentage);
        }
    }
}

public static class IsoscelesTrapezoidShapeExtensions
{
    /// <summary>
    /// Replaces only the narrow percentage, through a new Node passed to WithNode.
    /// </summary>
    public static T WithNarrowPercentage<T>(this T self, double narrowPercentage) where T : IsoscelesTrapezoidShape
    {
        var node = self.IsoscelesTrapezoidElementNode.WithNarrowPercentage(narrowPercentage);
        return self.WithNode(node);
    }

    public static T WithOrientation<T>(this T self, Position orientation) where T : IsoscelesTrapezoidShape
    {
        var node = self.IsoscelesTrapezoidElementNode.WithOrientation(orientation);
        return self.WithNode(node);
    }
}
