using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using NodePath = Dratanor.Oak.Core.SyntaxStructure.ISyntaxNodePath;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// An <see cref="Element"/> that renders a static <see cref="PathGeometry"/> shape.
/// </summary>
public class PathShapeElement : Shape
{
    /// <summary>
    /// Create a new <see cref="PathShapeElement"/> instance.
    /// </summary>
    /// <param name="nodePath">The structure node path.</param>
    /// <param name="pathGeometry">The path geometry to render.</param>
    /// <returns>The <see cref="Element"/> instance.</returns>
    public static PathShapeElement Create(NodePath nodePath, PathGeometry pathGeometry) =>
        new(CreateNode(nodePath, pathGeometry));

    /// <summary>
    /// Create a new <see cref="PathShapeElement"/> instance.
    /// </summary>
    /// <param name="arg">The element node argument instance.</param>
    public PathShapeElement(ElementNodeArgument arg)
        : base(Element.GetBaseArgument(arg)) =>
        PathShapeElementNode = arg.GetNode<Node>();

    /// <summary>
    /// Gets the structure node path.
    /// </summary>
    public NodePath NodePath => PathShapeElementNode.NodePath;

    /// <summary>
    /// Gets the path geometry to render.
    /// </summary>
    public PathGeometry PathGeometry => PathShapeElementNode.PathGeometry;

    /// <summary>
    /// Holds the node path and geometry. Both public accessors read through it, so replacing the
    /// node changes what is rendered.
    /// </summary>
    internal Node PathShapeElementNode { get; }

    private static ElementNodeArgument CreateNode(NodePath nodePath, PathGeometry pathGeometry) =>
        DefaultStack.Add(Node.Create(nodePath, pathGeometry));

    /// <inheritdoc/>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
        (T)(object)new PathShapeElement(arg);

    /// <inheritdoc/>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? PathShapeElementNode);

    /// <inheritdoc/>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        // A new gizmo source is made on every render, tied to this element's node path.
        var gizmoSource = new RectangularBoundsGizmoSource(NodePath);

        // Yields exactly one artifact. The geometry is fitted into the given bounds, filled with
        // the background brush and outlined by a pen built from the border color and border
        // setting.
        yield return PathArtifact.CreateUniformStretched(
            bounds,
            ZOrder,
            BackgroundBrush,
#pragma warning disable SA1116 // Split parameters should start on line after declaration
            Pen.Create(BorderColor, Border),
#pragma warning restore SA1116 // Split parameters should start on line after declaration
            PathGeometry,
            gizmoSource);
    }

    /// <summary>
    /// Immutable state for the element, reused when nodes are replaced.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        public Node(NodePath nodePath, PathGeometry pathGeometry)
        {
            NodePath = nodePath;
            // A geometry is required because rendering has nothing to draw without it. The node
            // path is stored as given and is not checked.
            PathGeometry = pathGeometry ?? throw new ArgumentNullException(nameof(pathGeometry));
        }

        public NodePath NodePath { get; }

        public PathGeometry PathGeometry { get; }

        internal static Node Create(NodePath nodePath, PathGeometry pathGeometry) =>
            new(nodePath, pathGeometry);
    }
}
