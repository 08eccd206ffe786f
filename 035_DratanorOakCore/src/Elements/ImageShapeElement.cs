/*
 * Shows an image taken from an ImageResource, sized to fit the available space while keeping the
 * image's original aspect ratio. The Node record holds the syntax path and the resource. The
 * properties read the content, content hash and original dimensions from that resource.
 * Measurement scales the image, and rendering emits a single image artifact filling the arranged
 * bounds. The element also exposes its ZOrder through IRectangleGizmoElement.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     An element that displays the image logo.
/// </summary>
public class ImageShapeElement : Shape, IRectangleGizmoElement
{
    #region constructors
    public static ImageShapeElement Create(ISyntaxNodePath nodePath, ImageResource imageResource) =>
        new(CreateNode(nodePath, imageResource));

    /// <summary>
    ///     Called by elements to create instances.
    /// </summary>
    /// <param name="arg">The argument for the element.</param>
    public ImageShapeElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) =>
        ImageShapeNode = arg.GetNode<Node>();
    #endregion

    #region properties

    public ImmutableByteArray ImageContent => ImageShapeNode.ImageResource.Content;

    /// <summary>
    /// The hash comes from the resource key and is passed with the content to the image artifact.
    /// </summary>
    public ImmutableByteArray ImageHash => ImageShapeNode.ImageResource.Key.ContentHash.Value;

    internal Node ImageShapeNode { get; }

    public ISyntaxNodePath NodePath => ImageShapeNode.NodePath;

    public double OriginalImageHeight => ImageShapeNode.ImageResource.OriginalImageHeight;

    public double OriginalImageWidth => ImageShapeNode.ImageResource.OriginalImageWidth;
    #endregion

    #region methods
    /// <summary>
    ///     Creates the node.
    /// </summary>
    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, ImageResource imageResource) =>
        DefaultStack.Add(new Node(nodePath, imageResource));

    /// <summary>
    ///     Creates an instance of the element.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new ImageShapeElement(arg);

    /// <summary>
    ///     Replaces the node.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? ImageShapeNode);

    /// <summary>
    ///     Measures the control
    /// </summary>
    protected override (Size, object?) MeasureControl(Size availableSize)
    {
        // With no limit in either direction, the image asks for its original size.
        if (double.IsInfinity(availableSize.Width) && double.IsInfinity(availableSize.Height))
        {
            return (new Size(OriginalImageWidth, OriginalImageHeight), null);
        }
        // The smaller ratio wins, so the image fits both limits without distortion, scaling up or
        // down. Example: original 200×100, available 300 wide with infinite height. The ratios are
        // 1.5 and infinity, so the result is 300×150.
        var widthRatio = availableSize.Width / OriginalImageWidth;
        var heightRatio = availableSize.Height / OriginalImageHeight;
        var scaleRatio = Math.Min(widthRatio, heightRatio);
        return (new Size(OriginalImageWidth * scaleRatio, OriginalImageHeight * scaleRatio), null);
    }

    /// <summary>
    ///     Renders the control.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // The image fills the whole given bounds. The aspect ratio is only kept by the size chosen
        // in MeasureControl.
        yield return
            new ImageArtifact(bounds, ZOrder, ImageContent, ImageHash, null);
    }
    #endregion
    /// <summary>
    /// Gives the gizmo interface access to the element's ZOrder.
    /// </summary>
    int IRectangleGizmoElement.ZOrder => ZOrder;

    /// <summary>
    /// A positional record, so ImageShapeExtensions.WithImage can swap the resource with a with
    /// expression.
    /// </summary>
    internal sealed record Node(ISyntaxNodePath NodePath, ImageResource ImageResource)
        : IElementNode;
}
