/*
 * Defines a chevron shape element whose direction, skew and flat flag sit in an immutable Node
 * alongside its syntax path. Create pushes that Node onto the default argument stack, the
 * constructor reads it back by type, and the public properties read straight from it. Rendering
 * emits one chevron artifact filled with the background brush and outlined with a solid pen built
 * from the border color and width.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

public class ChevronElement : Shape
{
    public static ChevronElement Create(
        ISyntaxNodePath nodePath,
        ShapeDirection direction,
        double skew,
        bool flat
    ) => new (CreateNode(nodePath, direction, skew, flat));

    public ChevronElement(
        ElementNodeArgument arg
    ) : base(GetBaseArgument(arg)) => ChevronElementNode = arg.GetNode<Node>();

    internal Node ChevronElementNode { get; }
    public ShapeDirection Direction => ChevronElementNode.Direction;
    public bool Flat => ChevronElementNode.Flat;
    public ISyntaxNodePath NodePath => ChevronElementNode.NodePath;
    public double Skew => ChevronElementNode.Skew;

    private static ElementNodeArgument CreateNode(
        ISyntaxNodePath nodePath,
        ShapeDirection direction,
        double skew,
        bool flat
    ) => DefaultStack.Add(Node.Create(nodePath, direction, skew, flat));

    /// <summary>
    /// The double cast through object lets a ChevronElement be returned as the generic T, and it
    /// throws at run time if T is not compatible.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new ChevronElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(
        IElementNode node
    ) => base.GetNodesReplacedBy(node).Add(node as Node ?? ChevronElementNode);

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // Skew and Flat are passed through unchanged, and ChevronArtifact decides how they shape
        // the outline.
        yield return ChevronArtifact.Create(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border),
            Line.Solid, Direction, Skew, Flat);
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create(
            ISyntaxNodePath nodePath,
            ShapeDirection direction,
            double skew,
            bool flat
        ) => new (nodePath, direction, skew, flat);

        public Node(
            ISyntaxNodePath nodePath,
            ShapeDirection direction,
            double skew,
            bool flat
        )
        {
            Skew = skew;
            Direction = direction;
            Flat = flat;
            NodePath = nodePath;
        }

        public ShapeDirection Direction { get; }
        public bool Flat { get; }
        public ISyntaxNodePath NodePath { get; }
        public double Skew { get; }
    }
}
