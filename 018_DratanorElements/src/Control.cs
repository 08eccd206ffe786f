/*
 * Defines an element that holds at most one child, kept in a nested immutable node that is read
 * from the element's node stack. Measuring takes the control's own size from MeasureControl and
 * widens it with the child's desired size. Arranging gives the child the whole rectangle that
 * ArrangeControl returns, and rendering goes through the RenderControl hook. The data from
 * MeasureControl reaches ArrangeControl through the measure result.
 */
using System.Collections.Generic;
using Dratanor.Library.Geometry;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using System.Collections.Immutable;
using Grunt.Chromatics;
using System.Diagnostics.Contracts;
using Dratanor.Library;

namespace Dratanor.Elements;

public class Control : Element
{
    static Control()
    {
        // The default stack appends the shared empty Node, so a default Control starts with no
        // child.
        DefaultStack = Element.DefaultStack.Add(Node.Create());
        s_defaultInstance = new Control((DefaultStack));
    }

    public static new ElementNodeArgument DefaultStack { get; }

    public static Control Create()=>s_defaultInstance;

    protected internal Control(ElementNodeArgument arg)
        : base(GetBaseArgument(arg))
        => ControlNode = arg.GetNode<Node>();

    public Element? Child => ControlNode.Child;

    internal Node ControlNode { get; }

    protected virtual (Size size, object? data) ArrangeControl(Size arrangeSize, object? measureData) => (arrangeSize, null);

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        var (size, controlData) = ArrangeControl(arrangeSize, measureResult.Data);
        // Children[0] is the only measure result that MeasureOverride records, and it exists only
        // when there is a child.
        var els = Child is null ? ImmutableArray<ArrangeResult>.Empty
            : ImmutableArray.Create(Child.Arrange(measureResult.Children[0], new Rectangle(size)));
        arrangeSize = (size);
        return (arrangeSize, els, controlData);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new Control(arg);
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) 
        //if we are replacing node, that type survives, but this type's node instance of the same type needs to be replaced
        => base.GetNodesReplacedBy(node)
        .Add(node as Node ?? ControlNode);

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var (size, data) = MeasureControl(availableSize);
        ImmutableArray<MeasureResult> els;
        if (Child is not null)
        {
            // The child is measured against the full available size, not the size that
            // MeasureControl reported.
            MeasureResult result = Child.Measure(availableSize);
            els = ImmutableArray.Create(result);
            size = Size.Max(size, result.DesiredSize);
        }
        else
        {
            els = ImmutableArray<MeasureResult>.Empty;
        }
        return (size, els, data);
    }

    /// <summary>
    /// The base version returns a default Size and null data.
    /// </summary>
    protected virtual (Size size, object? data) MeasureControl(Size availableSize) => default;
    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object? data) => (bounds, RenderControl(bounds, data));
    protected virtual IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data) { yield break; }

    static Control s_defaultInstance;

    internal sealed class Node : IElementNode
    {
        static Node() => s_empty = new Node(null);

        internal static Node Create() => s_empty;

        /// <summary>
        /// Instances come only from the shared empty node or from WithChild, which builds a new
        /// node and leaves the original untouched.
        /// </summary>
        Node(Element? child) { Child = child; }
        internal Element? Child { get; }
        internal Node WithChild(Element child) => new Node(child);

        static readonly Node s_empty;
    }
}
