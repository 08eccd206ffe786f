/*
 * Draws a plain rectangle over its render bounds. The stateless nested Node keeps the shared node
 * pattern: it is read in the constructor and carried through GetNodesReplacedBy. Create always
 * returns one shared instance built in the static constructor.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class RectangleShape : Shape
{
    private static RectangleShape s_defaultInstance;

    public static ElementNodeArgument DefaultStack { get; }

    static RectangleShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create());

        s_defaultInstance = new RectangleShape(DefaultStack);
    }

    public static RectangleShape Create()
    {
        return s_defaultInstance;
    }

    public RectangleShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        RectangleShapeNode = arg.GetNode<Node>();
    }

    internal Node RectangleShapeNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new RectangleShape(arg);
    }

    /// <summary>
    /// A passed Rectangle Node replaces the current one, and otherwise the current one is kept.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? RectangleShapeNode);
    }

    /// <summary>
    /// Besides the brush and pen, this artifact also receives BorderLineStyle.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        yield return new RectangleArtifact(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border), BorderLineStyle);
    }

    /// <summary>
    /// It carries no data, so any instance matches any other.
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
