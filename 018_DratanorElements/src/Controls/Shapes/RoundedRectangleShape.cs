/*
 * Draws a rectangle with rounded corners over its render bounds. The corner radii are a Thickness
 * stored in an immutable nested Node, which WithCornerRadius replaces through WithNode. Create
 * always returns one shared instance whose corners start at Thickness.Zero. RenderControl hands
 * the bounds and radii to the rounded-rectangle artifact together with the shape's brush and
 * border pen.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class RoundedRectangleShape : Shape
{
    private static RoundedRectangleShape s_defaultInstance;

    internal static ElementNodeArgument DefaultStack { get; }

    static RoundedRectangleShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create());

        s_defaultInstance = new RoundedRectangleShape(DefaultStack);
    }

    public static RoundedRectangleShape Create()
    {
        return s_defaultInstance;
    }

    /// <summary>
    /// The Node is read from the same argument that the base receives after GetBaseArgument.
    /// </summary>
    public RoundedRectangleShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        RoundedRectangleShapeNode = arg.GetNode<Node>();
    }

    /// <summary>
    /// The Thickness carries one radius value per side or corner, as the artifact reads them.
    /// </summary>
    public Thickness CornerRadius => RoundedRectangleShapeNode.CornerRadius;

    internal Node RoundedRectangleShapeNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new RoundedRectangleShape(arg);
    }

    /// <summary>
    /// A passed Rounded Rectangle Node replaces the current one, and any other node keeps the
    /// current one.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? RoundedRectangleShapeNode);
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        // The artifact type is qualified by namespace because this file has no using for the
        // artifacts namespace.
        yield return new Artifacts.RoundedRectangleArtifact(bounds, CornerRadius, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border));
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            // The default has zero radii.
            return new Node(Thickness.Zero);
        }

        public Node(Thickness cornerRadius)
        {
            CornerRadius = cornerRadius;
        }

        public Thickness CornerRadius { get; }

        internal Node WithCornerRadius(Thickness cornerRadius)
        {
            return new Node(cornerRadius);
        }
    }
}

public static class RoundedRectangleShapeExtensions
{
    /// <summary>
    /// Replaces all corner radii at once with the given Thickness.
    /// </summary>
    public static T WithCornerRadius<T>(this T self, Thickness cornerRadius) where T : RoundedRectangleShape
    {
        var node = self.RoundedRectangleShapeNode.WithCornerRadius(cornerRadius);
        return self.WithNode(node);
    }
}
