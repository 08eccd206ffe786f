/*
 * Wraps a chart label as a control whose data lives in an immutable Node, so a change means
 * building a new Node and swapping it in through WithNode rather than mutating the element. Create
 * pushes a fresh Node onto the default argument stack, and the constructor pulls it back out by
 * type. The element draws only a transparent rectangle. ArrangeElement runs measure and then
 * arrange over one rectangle.
 */
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using System.Collections.Immutable;
using DoubleExtensions = Dratanor.Library.Extensions.DoubleExtensions;

using RectangleArtifact = Dratanor.Elements.Artifacts.RectangleArtifact;
using SolidColorBrush = Dratanor.Elements.Primitives.SolidColorBrush;
using Pen = Dratanor.Elements.Primitives.Pen;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Elements;

public class ChartLabelElement : Control, 
    TextNodePathElement
{
    /// <summary>
    /// New labels start with no calculation; the WithCalculation extension attaches one later.
    /// </summary>
    public static ChartLabelElement Create(ISyntaxNodePath nodePath) => new(CreateNode(nodePath));

    public ChartLabelElement(
        ElementNodeArgument arg
    ) : base(GetBaseArgument(arg)) => LabelElementNode = arg.GetNode<Node>();

    public ILabelCalculationResult? Calculation => LabelElementNode.Calculation;
    internal Node LabelElementNode { get; }
    public ISyntaxNodePath NodePath => LabelElementNode.NodePath;

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath) => DefaultStack.Add(Node.Create(nodePath));

    public ArrangeResult ArrangeElement(Rectangle bounds)
    {
        // Arrange consumes the measure result, so Measure has to run first; the full bounds size
        // is offered as the available space.
        var measureResult = Measure(bounds.Size);
        return Arrange(measureResult, bounds);
    }

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult,
        Size arrangeSize)
    {
        var arrangeResult = base.ArrangeOverride(measureResult, arrangeSize);
        // Keeps the base size and child results, and also passes the child results on as the
        // tuple's third item, the data object.
        return (arrangeResult.Item1, arrangeResult.Item2, arrangeResult.Item2);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new ChartLabelElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => 
        base.GetNodesReplacedBy(node).Add(node as Node ?? LabelElementNode);

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // A width or height at or near zero yields no artifact at all.
        if (bounds.Height.IsLessThanOrCloseTo(0) || bounds.Width.IsLessThanOrCloseTo(0)) yield break;
        yield return new RectangleArtifact(bounds, ZOrder, new SolidColorBrush(Colors.Transparent), Pen.Create(Colors.Transparent, 0));
    }

    int INodePathElement.ZOrder => ZOrder;

    internal sealed class Node : IElementNode
    {
        internal static Node Create(ISyntaxNodePath nodePath) => new(nodePath, null);

        private Node(ISyntaxNodePath nodePath, ILabelCalculationResult? calculation)
        {
            NodePath = nodePath;
            Calculation = calculation;
        }

        public ILabelCalculationResult? Calculation { get; }
        public ISyntaxNodePath NodePath { get; }

        internal Node WithCalculation(ILabelCalculationResult? calculation) => new(NodePath, calculation);
    }
}

public static class ChartLabelElementExtensions
{
    public static T WithCalculation<T>(this T self, ILabelCalculationResult? calculation)
        where T : ChartLabelElement => self.WithNode<T>(self.LabelElementNode.WithCalculation(calculation));
}
