/*
 * Declares an ellipse-based element tied to a syntax node path, and exposes the rectangle-gizmo
 * z-order from the inherited ZOrder. Its only extra state is an immutable Node holding the path.
 * Create puts that Node on the default argument stack and the constructor reads it back.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Elements;

using PathGeometry = Dratanor.Elements.VectorPath.PathGeometry;
using Pen = Dratanor.Elements.Primitives.Pen;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

public class CircularFractionElement : EllipseShape, 
    IRectangleGizmoElement
{
    internal static CircularFractionElement Create(ISyntaxNodePath nodePath) => new (CreateNode(nodePath));

    public CircularFractionElement(ElementNodeArgument argument) : base(GetBaseArgument(argument)) 
        => CircularFractionElementNode = argument.GetNode<Node>();
    
    public ISyntaxNodePath NodePath => CircularFractionElementNode.NodePath;
    internal Node CircularFractionElementNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new CircularFractionElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => 
        base.GetNodesReplacedBy(node).Add(node as Node ?? CircularFractionElementNode);
    
    private static ElementNodeArgument CreateNode(
        ISyntaxNodePath nodePath
    ) => DefaultStack.Add(Node.Create(nodePath));

    int IRectangleGizmoElement.ZOrder => ZOrder;
    
    internal sealed class Node : IElementNode
    {
        internal static Node Create(ISyntaxNodePath nodePath) => new (nodePath);

        private Node(ISyntaxNodePath nodePath)
        {
            NodePath = nodePath;
        }

        public ISyntaxNodePath NodePath { get; }
    }
}
