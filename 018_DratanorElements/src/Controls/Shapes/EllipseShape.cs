/*
 * Draws an ellipse filling its render bounds. The nested Node holds no data, but it keeps the same
 * node pattern as the other shapes: the constructor reads it from the argument, and
 * GetNodesReplacedBy carries it forward. Create always returns one shared instance built from
 * DefaultStack in the static constructor.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class EllipseShape : Shape
{
    private static EllipseShape s_defaultInstance;

    public static ElementNodeArgument DefaultStack { get; }

    static EllipseShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create());

        s_defaultInstance = new EllipseShape(DefaultStack);
    }

    public static EllipseShape Create()
    {
        return s_defaultInstance;
    }

    public EllipseShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        EllipseShapeNode = arg.GetNode<Node>();
    }

    internal Node EllipseShapeNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new EllipseShape(arg);
    }

    /// <summary>
    /// A passed Ellipse Node replaces the current one, and otherwise the current one is kept.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? EllipseShapeNode);
    }

    /// <summary>
    /// The whole bounds rectangle is handed to EllipseArtifact with the fill brush and the border
    /// pen.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        yield return new EllipseArtifact(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border));
    }

    /// <summary>
    /// Stateless, so every instance is interchangeable.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            return new Node();
        }

        public Node()
        {
        }
    }
}
