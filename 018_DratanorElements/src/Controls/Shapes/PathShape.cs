/*
 * Draws arbitrary vector path data, fitted to the render bounds, with the shape's brush and border
 * pen. The PathData sits in an immutable nested Node. It is null when the shape is built with the
 * parameterless Create, and it is replaced through WithPathGeometry. Each Create call builds a new
 * instance from DefaultStack.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

public class PathShape : Shape
{
    public static PathShape Create()
    {
        return new PathShape(DefaultStack.Add(Node.Create()));
    }

    public static PathShape Create(PathData pathData)
    {
        return new PathShape(DefaultStack.Add(Node.Create(pathData)));
    }

    /// <summary>
    /// The Path Node is read from the same argument that the base receives through GetBaseArgument.
    /// </summary>
    public PathShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        PathShapeNode = arg.GetNode<Node>();
    }

    public PathData PathData => PathShapeNode.PathData;

    internal Node PathShapeNode { get; }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new PathShape(arg);
    }

    /// <summary>
    /// A passed Path Node replaces the current one, and any other node keeps the current one.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? PathShapeNode);
    }

    /// <summary>
    /// With no path data the enumeration is empty, so nothing is drawn. Otherwise exactly one
    /// artifact is yielded.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        if (PathData == null)
        {
            yield break;
        }

        var a = PathDataArtifact.CreateUniformStretched(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border), PathData);

        yield return a;
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create()
        {
            // Starts with null PathData, which RenderControl treats as draw nothing.
            return new Node(null);
        }

        internal static Node Create(PathData pathData)
        {
            return new Node(pathData);
        }

        public Node(PathData pathData)
        {
            PathData = pathData;
        }

        public PathData PathData { get; }

        internal Node WithPathGeometry(PathData pathData)
        {
            return new Node(pathData);
        }
    }
}

public static class AbstractIconShapeExtensions
{
    /// <summary>
    /// Swaps in new path data by building a new Node and passing it to WithNode.
    /// </summary>
    public static T WithPathGeometry<T>(this T self, PathData pathData) where T : PathShape
    {
        var node = self.PathShapeNode
                       .WithPathGeometry(pathData);
        return self.WithNode(node);
    }
}
