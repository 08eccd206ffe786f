/*
 * Declares a donut gauge shape tied to a syntax node path that can compute a tight box around its
 * arc. CalculateExactBounds samples points on the circle at the arc's ends, its middle, two
 * clamped quarter-turn neighbours and every axis angle it crosses, then takes the box around them.
 * Rendering draws the inherited geometry stretched uniformly into the given bounds with the
 * background brush and border pen.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Point = Dratanor.Library.Geometry.Point;

namespace Dratanor.Oak.Core.Elements;

public class DonutGaugeElement : DonutShape,
    IRectangleGizmoElement
{
    internal static DonutGaugeElement Create(
        ISyntaxNodePath nodePath
    ) => new(CreateNode(nodePath));

    public DonutGaugeElement(
        ElementNodeArgument arg
    ) : base(GetBaseArgument(arg)) => DonutGaugeElementNode = arg.GetNode<Node>();

    internal Node DonutGaugeElementNode { get; }
    public ISyntaxNodePath NodePath => DonutGaugeElementNode.NodePath;

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath) => DefaultStack.Add(Node.Create(nodePath));

    /// <summary>
    /// The start, end and middle points, two clamped points 90 away from the middle and every
    /// axis angle (a multiple of 90) inside the arc are taken. The circle sits at the
    /// top-left of the bounds with radius half the shorter side. Example: for 100x60 bounds the
    /// radius is 30 and the center is (Left+30, Top+30).
    /// </summary>
    public Rectangle CalculateExactBounds(Rectangle originalBounds)
    {
        // Halving the shorter side keeps the whole circle inside both dimensions.
        var radius = Math.Min(originalBounds.Width, originalBounds.Height) / 2;
        var startAngle = StartAngle;
        var endAngle = EndAngle;
        var middle = (startAngle + endAngle) / 2;
        var center = new Point(originalBounds.Left + radius, originalBounds.Top + radius);
        var pa = CreatePoint(center, startAngle, radius);
        var pb = CreatePoint(center, endAngle, radius);
        // Clamping to the arc ends keeps these two points from landing on the part of the circle
        // the arc does not cover; for start 30 and end 200 the middle is 115, giving 30 and 200
        // here.
        var pc = CreatePoint(center, Math.Max(startAngle, middle - 90), radius);
        var pd = CreatePoint(center, Math.Min(endAngle, middle + 90), radius);
        var pe = CreatePoint(center, middle, radius);
        var axisPoints = new List<Point>();
        // Subtracting the remainder truncates the start angle toward zero to a multiple of 90, so
        // the first candidate can lie before the arc and is then dropped by the check below.
        // Example: start 30 and end 200 visit 0 (skipped), 90 and 180, then stop at 270.
        for (var a = startAngle - startAngle % 90; a <= endAngle; a += 90)
            if (a >= startAngle)
                axisPoints.Add(CreatePoint(center, a, radius));
        // The box spans only the sampled points, so it follows the arc's extent rather than always
        // covering the full circle.
        return Rectangle.From([pa, pb, pc, pd, pe, .. axisPoints]);
    }

    protected internal override T CreateInstance<T>(
        ElementNodeArgument arg
    ) => (T)(object)new DonutGaugeElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(
        IElementNode node
    ) => base.GetNodesReplacedBy(node).Add(node as Node ?? DonutGaugeElementNode);

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        var g = GetGeometry();
        var exactBounds = CalculateExactBounds(bounds);
        yield return PathArtifact.CreateUniformStretched(bounds, ZOrder, BackgroundBrush, 
            Pen.Create(BorderColor, Border), g);
    }

    int IRectangleGizmoElement.ZOrder => ZOrder;

    internal sealed class Node : IElementNode
    {
        internal static Node Create(ISyntaxNodePath nodePath) => new(nodePath);

        private Node(ISyntaxNodePath nodePath)
        {
            NodePath = nodePath;
        }

        public ISyntaxNodePath NodePath { get; }
    }
}
