/*
 * Star control that renders as a single StarArtifact filling its bounds, using the background
 * brush and a pen built from BorderColor and Border. The static constructor appends a fresh Node
 * to Shape's default stack and builds one shared default instance, which Create returns on every
 * call. New instances come from CreateInstance with a node argument. GetNodesReplacedBy keeps the
 * current Node unless the replacement it receives is a Node.
 */
using System.Buffers;
using System.Collections.Generic;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Controls.Shapes;

public class StarShape : Shape
{
    private static StarShape s_defaultInstance;

    static StarShape()
    {
        DefaultStack = Shape.DefaultStack.Add(Node.Create());
        s_defaultInstance = new StarShape(DefaultStack);
    }

    public static StarShape Create()
    {
        return s_defaultInstance;
    }

    public StarShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        StarShapeNode = arg.GetNode<Node>();
    }

    internal static ElementNodeArgument DefaultStack { get; }

    internal Node StarShapeNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T)(object)new StarShape(arg);
    }

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node).Add(node as Node ?? StarShapeNode);
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        yield return new StarArtifact(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border));
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            return new Node();
        }
    }
}
