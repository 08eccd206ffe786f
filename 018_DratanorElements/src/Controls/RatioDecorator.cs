/*
 * RatioDecorator constrains a single child to a fixed width-to-height ratio held on its immutable
 * Node, where NaN means no ratio. When a ratio is set, measuring offers the child the largest box
 * of that ratio that fits the available space, then grows the child's desired size to the smallest
 * box of that ratio enclosing it, and arranging shrinks the arrange size to the largest fitting
 * box.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Controls;

public class RatioDecorator : Control
{
    internal sealed class Node : IElementNode
    {
        /// <summary>
        /// NaN is the "no ratio" marker that UseRatio tests; with it, measure and arrange pass
        /// sizes through unchanged.
        /// </summary>
        internal static Node Create() => new(double.NaN);

        public Node(double widthToHeightRatio) => WidthToHeightRatio = widthToHeightRatio;

        public double WidthToHeightRatio { get; }

        internal Node WithRatio(double widthToHeightRatio) => new(widthToHeightRatio);
    }

    public RatioDecorator(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg)) => RatioDecoratorNode = arg.GetNode<Node>();

    internal Node RatioDecoratorNode { get; }

    public bool UseRatio => !double.IsNaN(RatioDecoratorNode.WidthToHeightRatio);

    public double WidthToHeightRatio => RatioDecoratorNode.WidthToHeightRatio;

    internal static ElementNodeArgument DefaultStack { get; } = Control.DefaultStack.Add(Node.Create());

    /// <summary>
    /// Largest size with the ratio inside the given one: ratio 2 turns 300 by 100 into 200 by 100,
    /// and 100 by 100 into 100 by 50.
    /// </summary>
    private Library.Geometry.Size ForceDownRatio(Library.Geometry.Size size) 
        => size.Width > size.Height * WidthToHeightRatio ? 
            new Library.Geometry.Size(size.Height * WidthToHeightRatio, size.Height) :
            new Library.Geometry.Size(size.Width, size.Width / WidthToHeightRatio);

    /// <summary>
    /// Smallest size with the ratio that contains the given one: ratio 2 turns 80 by 60 into 120 by
    /// 60.
    /// </summary>
    private Library.Geometry.Size ForceUpRatio(Library.Geometry.Size size) 
        => size.Width < size.Height * WidthToHeightRatio ? 
            new Library.Geometry.Size(size.Height * WidthToHeightRatio, size.Height) :
            new Library.Geometry.Size(size.Width, size.Width / WidthToHeightRatio);

    protected override (Library.Geometry.Size size, object data) ArrangeControl(Library.Geometry.Size arrangeSize, object measureData)
    {
        var size = UseRatio ? ForceDownRatio(arrangeSize) : arrangeSize;
        
        return (size, null);
    }

    /// <summary>
    /// Unlike Border.Create, this builds a new instance on each call.
    /// </summary>
    public static RatioDecorator Create() => new(DefaultStack);

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T) (object) new RatioDecorator(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) 
        => base.GetNodesReplacedBy(node).Add(node as Node ?? RatioDecoratorNode);

    protected override (Library.Geometry.Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Library.Geometry.Size availableSize)
    {
        // Without a child, the decorator wants an empty size even when a ratio is set.
        if (Child == null)
            return (Library.Geometry.Size.Empty, ImmutableArray<MeasureResult>.Empty, null);

        if (UseRatio)
        {
            var forced  = ForceDownRatio(availableSize);
            var msrChild = Child.Measure(forced);
            var op      = ForceUpRatio(msrChild.DesiredSize);

            return (op, ImmutableArray.Create(msrChild), null);
        }
        var cmr      = Child.Measure(availableSize);

        return (cmr.DesiredSize, ImmutableArray.Create(cmr), null);
    }
}

public static class RatioDecoratorExtensions
{
    public static T WithRatio<T>(this T self, double widthToHeightRatio) where T : RatioDecorator
        => self.WithNode(self.RatioDecoratorNode.WithRatio(widthToHeightRatio));
}
