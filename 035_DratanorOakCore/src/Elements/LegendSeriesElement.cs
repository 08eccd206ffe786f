/*
 * Builds a layout control tied to one syntax node path that draws only an invisible rectangle over
 * its bounds. Create adds a new Node to DefaultStack to form the ElementNodeArgument, and the
 * constructor reads that Node back, so the path is held by the node rather than by the element.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Elements;

public sealed class LegendSeriesElement : Control, INodePathElement
{
    public static LegendSeriesElement Create(ISyntaxNodePath nodePath) =>
        new(CreateNode(nodePath));

    public LegendSeriesElement(ElementNodeArgument arg) :
        base(GetBaseArgument(arg)) =>
        LegendSeriesElementNode = arg.GetNode<Node>();

    internal Node LegendSeriesElementNode { get; }

    public ISyntaxNodePath NodePath =>
        LegendSeriesElementNode.NodePath;

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath) =>
        DefaultStack.Add(Node.Create(nodePath));

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
         (T)(object)new LegendSeriesElement(arg);

    /// <summary>
    /// A Node passed in as the replacement is used; any other node keeps the current Node, so the
    /// path survives the replacement.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? LegendSeriesElementNode);

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // The fill and the pen are both transparent and the pen width is 0.0, so the artifact
        // covers the bounds without drawing anything.
        yield return new RectangleArtifact(
            bounds,
            ZOrder,
            new SolidColorBrush(Colors.Transparent),
            Pen.Create(Colors.Transparent, 0.0),
            null
            );
    }

    int INodePathElement.ZOrder => ZOrder;

    internal sealed class Node : IElementNode
    {
        internal static Node Create(ISyntaxNodePath nodePath) =>
            new(nodePath);

        /// <summary>
        /// A null path throws here, so NodePath on the element is never null.
        /// </summary>
        public Node(ISyntaxNodePath nodePath) =>
            NodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));

        public ISyntaxNodePath NodePath { get; }
    }
}
