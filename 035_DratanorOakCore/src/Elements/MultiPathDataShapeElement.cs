/*
 * This shape draws MultiPathData scaled to fit while keeping its aspect ratio. When nothing limits
 * it, measuring returns the path's own size; otherwise it returns the largest uniform scale that
 * fits. Rendering passes the path to a uniform-stretched artifact, filled with the background
 * brush and outlined with the border pen. The syntax node path and the path data travel together
 * in a Node on the element's argument stack.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

public class MultiPathDataShapeElement : Shape, IRectangleGizmoElement
{
    public static MultiPathDataShapeElement Create(ISyntaxNodePath nodePath, MultiPathData pathData) =>
        new(CreateNode(nodePath, pathData));

    public MultiPathDataShapeElement(ElementNodeArgument arg) :
        base(GetBaseArgument(arg)) =>
        PathShapeElementNode = arg.GetNode<Node>();

    public ISyntaxNodePath NodePath => PathShapeElementNode.NodePath;

    public MultiPathData PathData => PathShapeElementNode.PathData;

    internal Node PathShapeElementNode { get; }

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, MultiPathData pathData) =>
        DefaultStack.Add(new Node(nodePath, pathData));

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
        (T)(object)new MultiPathDataShapeElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? PathShapeElementNode);

    protected override (Size, object?) MeasureControl(Size availableSize)
    {
        if (double.IsInfinity(availableSize.Width) && double.IsInfinity(availableSize.Height))
        {
            return (PathData.Size, null);
        }

        double widthRatio = availableSize.Width / PathData.Size.Width;
        double heightRatio = availableSize.Height / PathData.Size.Height;
        // The smaller ratio keeps both dimensions inside the available size. A 100 by 50 path in a
        // 200 by 200 space gives ratios 2 and 4, so the ratio is 2 and the result is 200 by 100.
        // If only one dimension is infinite, its ratio is infinite and the other ratio decides.
        double ratio = Math.Min(widthRatio, heightRatio);

        return
        (
            new Size(PathData.Size.Width * ratio, PathData.Size.Height * ratio),
            null
        );
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        yield return MultiPathDataArtifact.CreateUniformStretched(
            bounds,
            ZOrder,
            BackgroundBrush,
            Pen.Create(BorderColor, Border),
            PathData,
            null
            );
    }

    int IRectangleGizmoElement.ZOrder => ZOrder;

    /// <summary>
    /// As a record class, Node compares by its two values.
    /// </summary>
    internal sealed record class Node(
        ISyntaxNodePath NodePath,
        MultiPathData PathData) :
        IElementNode;
}
