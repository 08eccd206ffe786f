using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     Represents a demarcated boundary between two regions at a specific position within a structure
///     (without extent in the direction at right angles to the gutter). Acts as a transparent layout guide.
/// </summary>
public sealed class GutterElement : Control
{
    /// <summary>
    /// The gutter has no settings of its own, so every instance starts from an empty data node.
    /// </summary>
    public static GutterElement Create() => new(CreateNode());

    /// <summary>
    ///     Creates a new child for the given parent.
    /// </summary>
    /// <param name="arg">The argument for the child.</param>
    public GutterElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) => Node = arg.GetNode<DataNode>();

    internal DataNode Node { get; }

    private static ElementNodeArgument CreateNode() => DefaultStack.Add(DataNode.Create());

    /// <summary>
    /// Takes whatever size it is offered and arranges no children, so it only reserves space and
    /// draws nothing.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult,
                                                                                      Size arrangeSize) =>
        (arrangeSize, ImmutableArray<ArrangeResult>.Empty, null);

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new GutterElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as DataNode ?? Node);

    /// <summary>
    /// Reports the whole available size as desired, which may be infinite if the parent offers an
    /// unbounded size.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize) =>
        (availableSize, ImmutableArray<MeasureResult>.Empty, null);

    /// <summary>
    /// Empty record used only so the element carries a node of its own type through replacement.
    /// </summary>
    internal sealed record DataNode : IElementNode
    {
        internal static DataNode Create() => new();
    }
}
