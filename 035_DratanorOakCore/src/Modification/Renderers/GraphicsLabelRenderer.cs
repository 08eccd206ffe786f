/*
 * Four renderers each turn one annotated syntax node into a layout element. Each one resolves its
 * z-order, margin and other settings through the property resolver at the node's path and asks the
 * child renderer for the node's rendered children. The label renderer wraps a single child. The
 * underlined-header renderer reads its line settings from a dedicated child node. The icon and
 * image renderers size their shape with a unit size that comes from the resolved scale. Both use
 * the same axis adjustment, and the image renderer returns null when it has nothing it can draw.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class GraphicsLabelRenderer : IModifierSyntaxNodeRenderer<GraphicsLabelAnnotation>
{
    public static Element Render(ISyntaxNodePath path, GraphicsLabelAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        // This is null when the node has no children, and the null-conditional on the next line
        // carries that null into WithChild.
        var content = childRenderer.RenderToSingleChild();
        // The child's own margin is set to zero, so the label's resolved margin is the only
        // spacing left around the content.
        var marginContent = content?.WithMargin(Thickness.Zero);
        int zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        return ChartLabelElement.Create(path).WithChild(marginContent).WithMargin(margin).WithZOrder(zOrder);
    }
}

public sealed class HeaderUnderlinedSyntaxRenderer : IModifierSyntaxNodeRenderer<HeaderUnderlinedSyntaxAnnotation>
{
    /// <summary>
    /// This takes the first top-level TextFlow, or else the first TextFlow held directly by a
    /// ChartLabelElement. It returns that flow's alignment only when all of its paragraphs agree.
    /// For example, Left and Left give Left, while Left and Right give Center. It also returns
    /// Center when no TextFlow is found or the flow has no paragraphs.
    /// </summary>
    private static HorizontalAlignment GetHorizontalAlignmentFromChildren(IEnumerable<Element> childElements)
    {
        var tf = childElements.OfType<TextFlow>().FirstOrDefault() ??
                 childElements.OfType<ChartLabelElement>().Select(x => x.Child).OfType<TextFlow>().FirstOrDefault();

        if (tf == null)
        {
            return HorizontalAlignment.Center;
        }

        var allAligns = GetHorizontalAlignmentFromTextFlow(tf);
        if (allAligns.Count == 1)
        {
            return allAligns.First();
        }

        return HorizontalAlignment.Center;
    }

    /// <summary>
    /// Blocks that are not TextParagraph are ignored, and the set collapses repeated alignments, so
    /// a count of one means every paragraph agrees.
    /// </summary>
    private static HashSet<HorizontalAlignment> GetHorizontalAlignmentFromTextFlow(TextFlow tf)
    {
        var allAligns = new HashSet<HorizontalAlignment>();
        foreach (var block in tf.Blocks)
        {
            if (block is TextParagraph tp)
            {
                var ha = tp.HorizontalAlignment;
                allAligns.Add(ha);
            }
        }

        return allAligns;
    }

    /// <summary>
    /// Margin and z-order come from the header node itself, but fill, adorner length and adorner
    /// thickness come from its underline child node.
    /// </summary>
    public static Element Render(ISyntaxNodePath path, HeaderUnderlinedSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        // First throws if the node has no child with the underline graphics annotation, so that
        // child must always be present.
        var headerUnderlineNode =
            path.Current.Children.First(x => x.Annotation is HeaderUnderlinedGraphicsSyntaxAnnotation);
        var spec = path.TraverseFakeChild(headerUnderlineNode);
        int zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var color = properties.ResolveValue<Color, FillProperty>(spec);
        var adornerLength = properties.ResolveValue<double, AdornerLineLengthProperty>(spec);
        var adornerThickness = properties.ResolveValue<double, AdornerLineThicknessProperty>(spec);

        var childElementsRaw = childRenderer.Render();
        // The alignment must be read from the raw children before they are wrapped, because the
        // helper only looks at top-level TextFlow and ChartLabelElement items and would see just
        // the DefaultPanel.
        var horizontalAlign = GetHorizontalAlignmentFromChildren(childElementsRaw);
        var content = DefaultPanel.Create().WithChildren(childElementsRaw);
        return HeaderUnderlinedElement.Create(path, color, horizontalAlign, adornerLength, adornerThickness)
            .WithZOrder(zOrder).WithMargin(margin).WithChild(content);
    }
}

public sealed class IconSyntaxRenderer : IModifierSyntaxNodeRenderer<IconSyntaxAnnotation>
{
    /// <summary>
    /// Resolves one axis of the icon from both axes. Take an Automatic width against a height of
    /// Absolute 20: the width becomes Absolute 20. Against a FitToContent or Relative
    /// height, the width becomes Absolute(unitSize). A FitToContent axis always becomes
    /// Absolute(unitSize). Every other case keeps its own value.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b, double unitSize)
    {
        switch (a.State)
        {
            case ModableLengthState.Automatic:
            {
                switch (b.State)
                {
                    case ModableLengthState.Absolute:
                    case ModableLengthState.FitToSize:
                    {
                        return b;
                    }
                    case ModableLengthState.FitToContent:
                    case ModableLengthState.Relative:
                    {
                        return ModableLength.Absolute(unitSize);
                    }
                }

                break;
            }
            case ModableLengthState.FitToContent:
            {
                return ModableLength.Absolute(unitSize);
            }
        }

        return a;
    }

    /// <summary>
    /// The icon path is filled with a solid brush, fitted uniformly into a default square of
    /// unitSize, and then sized and aligned by the outer decorator.
    /// </summary>
    public static Element Render(ISyntaxNodePath path, IconSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        int zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var fill = properties.ResolveValue<Color, FillProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);
        var scale = properties.ResolveValue<double, ScaleProperty>(path);

        // The unit size depends only on the resolved scale and the Icon kind, because no explicit
        // size is passed in.
        var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, scale,
            GraphicsKind.Icon);

        var icon = properties.ResolveValue<OptionProviders.IconDefinition, IconProperty>(path);
        var data = icon.PathData;
        var brush = new SolidColorBrush(fill);
        var shape = PathDataShapeElement.Create(path, data).WithZOrder(zOrder).WithBackgroundBrush(brush);

        var iconDecorator = UniformDecorator.Create().WithChild(shape).WithDefaultSize(unitSize);

        // Each axis is adjusted against the other axis's original value, not its adjusted one.
        // With both axes Automatic, both stay Automatic. With width Automatic and height
        // FitToContent, both become Absolute(unitSize).
        var newWidth = AdjustMode(width, height, unitSize);
        var newHeight = AdjustMode(height, width, unitSize);

        return SizeCalculation.CreateDecorator(iconDecorator, newWidth, newHeight, margin, unitSize,
            horizontalAlignment, verticalAlignment);
    }
}

public sealed class ImageSyntaxRenderer : IModifierSyntaxNodeRenderer<ImageSyntaxAnnotation>
{
    /// <summary>
    /// This matches the icon renderer's axis adjustment case for case.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b, double unitSize)
    {
        switch (a.State)
        {
            case ModableLengthState.Automatic:
            {
                switch (b.State)
                {
                    case ModableLengthState.Absolute:
                    case ModableLengthState.FitToSize:
                    {
                        return b;
                    }
                    case ModableLengthState.FitToContent:
                    case ModableLengthState.Relative:
                    {
                        return ModableLength.Absolute(unitSize);
                    }
                }

                break;
            }
            case ModableLengthState.FitToContent:
            {
                return ModableLength.Absolute(unitSize);
            }
        }

        return a;
    }

    /// <summary>
    /// A bitmap resource becomes an image shape and a vector resource becomes a multi-path shape
    /// built from its geometry. Any other resource type yields null, which the caller passes on.
    /// </summary>
    private static Element? Render(ISyntaxNodePath path, Resources.ResourceItems.IImageResource imageResource)
    {
        switch (imageResource)
        {
            case Resources.ResourceItems.ImageResource imageRes:
            {
                return ImageShapeElement.Create(path, imageRes);
            }
            case Resources.ResourceItems.VectorImageResource vectorImageRes:
            {
                return MultiPathShapeElement.Create(path, vectorImageRes.Geometry);
            }
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// This returns null both when the resolved image reference has an empty key and when the
    /// resource type cannot be drawn, so callers must accept a missing element.
    /// </summary>
    public static Element? Render(ISyntaxNodePath path, ImageSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        int zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);
        var scale = properties.ResolveValue<double, ScaleProperty>(path);
        var imageRef = properties.ResolveValue<Resources.ResourceItems.IImageResource, ImageProperty>(path);
        if (imageRef.Key.IsEmpty)
        {
            return null;
        }

        // Unlike the icon renderer, this computes the unit size with the Rectangle kind.
        var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, scale,
            GraphicsKind.Rectangle);

        var newWidth = AdjustMode(width, height, unitSize);
        var newHeight = AdjustMode(height, width, unitSize);

        var shapeRes = Render(path, imageRef);
        if (shapeRes == null)
        {
            return null;
        }

        // The alignment is applied to the shape and is passed again to the decorator below, so the
        // shape is placed within the decorator as well as the decorator within its parent.
        shapeRes = shapeRes.WithZOrder(zOrder).WithAlignment(horizontalAlignment, verticalAlignment);
        return SizeCalculation.CreateDecorator(shapeRes, newWidth, newHeight, margin, unitSize,
            horizontalAlignment, verticalAlignment);
    }
}
