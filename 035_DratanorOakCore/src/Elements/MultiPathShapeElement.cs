/*
 * This shape draws a MultiPathGeometry stretched uniformly into its bounds. The node path and the
 * geometry are stored in a Node record added to DefaultStack. The constructor reads that record
 * back, and GetNodesReplacedBy carries it over unless a new Node replaces it.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

public class MultiPathShapeElement : Shape, IRectangleGizmoElement
{
    public static MultiPathShapeElement Create(ISyntaxNodePath nodePath, MultiPathGeometry pathGeometry) =>
        new(CreateNode(nodePath, pathGeometry));

    public MultiPathShapeElement(ElementNodeArgument arg) :
        base(GetBaseArgument(arg)) =>
        PathShapeElementNode = arg.GetNode<Node>();

    public ISyntaxNodePath NodePath => PathShapeElementNode.NodePath;

    public MultiPathGeometry PathGeometry => PathShapeElementNode.PathGeometry;

    internal Node PathShapeElementNode { get; }

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, MultiPathGeometry pathGeometry) =>
        DefaultStack.Add(new Node(nodePath, pathGeometry));

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
        (T)(object)new MultiPathShapeElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? PathShapeElementNode);

    protected override (Size, object?) MeasureControl(Size availableSize)
    {
        // With both dimensions unbounded there is nothing to fit to, so the geometry reports its
        // own size.
        if (double.IsInfinity(availableSize.Width) && double.IsInfinity(availableSize.Height))
        {
            return (PathGeometry.Size, null);
        }

        double widthRatio = availableSize.Width / PathGeometry.Size.Width;
        double heightRatio = availableSize.Height / PathGeometry.Size.Height;
        // Taking the minimum fits the geometry inside both limits. A 40 by 80 geometry offered 100
        // by 100 gives ratios 2.5 and 1.25, so it measures 50 by 100. With an infinite width and a
        // height of 40, the ratio is 0.5 and the size is 20 by 40.
        double ratio = Math.Min(widthRatio, heightRatio);

        return
        (
            new Size(PathGeometry.Size.Width * ratio, PathGeometry.Size.Height * ratio),
            null
        );
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // The pen uses BorderColor as its colour and Border as its width.
        yield return MultiPathArtifact.CreateUniformStretched(
            bounds,
            ZOrder,
            BackgroundBrush,
            Pen.Create(BorderColor, Border),
            PathGeometry,
            null
            );
    }

    int IRectangleGizmoElement.ZOrder => ZOrder;

    internal sealed record class Node(
        ISyntaxNodePath NodePath,
        MultiPathGeometry PathGeometry) :
        IElementNode;
}
