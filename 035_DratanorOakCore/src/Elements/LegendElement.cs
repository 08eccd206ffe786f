/*
 * A panel that layers all of its children in the same space. Measure passes the full available
 * size to every child and combines their desired sizes with Size.Max. Arrange then gives every
 * child a rectangle of the whole arranged size, working from the child results recorded during
 * measure.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     Represents an element to display in the Legend.
/// </summary>
public class LegendElement : Panel
{
    public static LegendElement Create(ISyntaxNodePath nodePath) => new(CreateNode(nodePath));

    /// <summary>
    ///     Creates a new child for the given parent.
    /// </summary>
    /// <param name="arg">The argument for the child.</param>
    internal LegendElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) => LegendElementNode = arg.GetNode<Node>();

    internal Node LegendElementNode { get; }

    public ISyntaxNodePath NodePath => LegendElementNode.NodePath;

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath) => DefaultStack.Add(Node.Create(nodePath));

    /// <summary>
    /// Children are taken from measureResult rather than Children, so each child is arranged with
    /// the measurement made for it.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult,
                                                                                      Size arrangeSize)
    {
        // Capacity is set to the exact child count because MoveToImmutable requires the builder to
        // be completely full.
        var results = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);
        foreach (var child in measureResult.Children)
        {
            // Every child gets the same full-size rectangle, so children overlap instead of being
            // stacked or laid out in a row.
            var newBounds = new Rectangle(arrangeSize);
            var arrangeResult = child.Element.Arrange(child, newBounds);
            results.Add(arrangeResult);
        }
        return (arrangeSize, results.MoveToImmutable(), null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new LegendElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? LegendElementNode);

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var results = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
        // Starts from a default Size. With no children, that default is the desired size returned.
        var desiredSize = new Size();
        foreach (var child in Children)
        {
            // Each child sees the full available size, not what remains after earlier children.
            var result = child.Measure(availableSize);
            results.Add(result);
            desiredSize = Size.Max(desiredSize, result.DesiredSize);
        }
        return (desiredSize, results.MoveToImmutable(), null);
    }

    /// <summary>
    /// Holds only the syntax path. The constructor is private, so new nodes are made through
    /// Create.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        private Node(ISyntaxNodePath nodePath) => NodePath = nodePath;

        public ISyntaxNodePath NodePath { get; }

        internal static Node Create(ISyntaxNodePath nodePath) => new(nodePath);
    }
}
