/*
 * Draws a pie slice between a start and an end angle, filling the render bounds with the shape's
 * brush and border pen. Both angles sit in an immutable Node and can only be changed together
 * through WithAngles. Create always returns one shared instance built in the static constructor,
 * and DefaultStack is internal here.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class PieShape : Shape
{
    private static PieShape s_defaultInstance;
    internal static ElementNodeArgument DefaultStack { get; }

    /// <summary>
    /// DefaultStack has to be ready before the default instance reads its Node from it.
    /// </summary>
    static PieShape()
    {
        // The default Node has both angles at 0.
        DefaultStack = Shape.DefaultStack.Add(Node.Create());

        s_defaultInstance = new PieShape(DefaultStack);
    }

    public static PieShape Create()
    {
        return s_defaultInstance;
    }

    public PieShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        PieShapeNode = arg.GetNode<Node>();
    }

    public double EndAngle => PieShapeNode.EndAngle;

    internal Node PieShapeNode { get; }

    public double StartAngle => PieShapeNode.StartAngle;

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new PieShape(arg);
    }

    /// <summary>
    /// A passed Pie Node replaces the current one, and any other node leaves the current one in
    /// place.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? PieShapeNode);
    }

    /// <summary>
    /// The angles are passed to PieArtifact unchanged, and no geometry is computed here.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        yield return new PieArtifact(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border), StartAngle, EndAngle);
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            return new Node(0, 0);
        }

        public Node(double startAngle, double endAngle)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public double EndAngle { get; }
        public double StartAngle { get; }

        internal Node WithAngles(double startAngle, double endAngle)
        {
            return new Node(startAngle, endAngle);
        }
    }
}

public static class PieShapeExtensions
{
    /// <summary>
    /// Replaces both angles at once in a new Node, so one angle cannot be set without restating the
    /// other.
    /// </summary>
    public static T WithAngles<T>(this T self, double startAngle, double endAngle) where T : PieShape
    {
        var node = self.PieShapeNode.WithAngles(startAngle, endAngle);
        return self.WithNode(node);
    }
}
