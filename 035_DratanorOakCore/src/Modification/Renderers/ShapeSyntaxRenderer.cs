/*
 * Renders a basic shape, such as an ellipse, rounded rectangle or hexagon, around a single
 * rendered child. The shape is filled and bordered from resolved properties and sized by a size
 * decorator. The shape element is stretched to fill the decorator. The unit size comes from the
 * shape type and the scale property, and automatic width and height are settled against each other
 * before sizing.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Elements;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Elements.Controls;
using global::Grunt.Chromatics;

public sealed class ShapeSyntaxRenderer
: IModifierSyntaxNodeRenderer<ShapeSyntaxAnnotation>
{
    public static Element Render(ISyntaxNodePath path,
        ShapeSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties)
    {
        // The children are combined into one element, which becomes the content inside the shape.
        var child = childRenderer.RenderToSingleChild();

        return MakeShape(path, annotation, child, properties);
    }

    private static Element MakeShape(ISyntaxNodePath path, ShapeSyntaxAnnotation annotation,
        Element child, ISyntaxPropertyResolver properties)
    {
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var shapeType = properties.ResolveValue<ShapeType, ShapeTypeProperty>(path);
        // This value comes from the scale property and is passed to GetUnitSize as the scale, not
        // as an absolute size.
        var size = properties.ResolveValue<double, ScaleProperty>(path);
        var fill = properties.ResolveValue<Color, FillProperty>(path);
        var borderFill = properties.ResolveValue<Color, BorderColorProperty>(path);
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);

        var unitSize = GetUnitSize(shapeType, ModableDouble.Automatic, size);

        var fillBrush = new SolidColorBrush(fill);

        var shape = ShapeElement.Create(shapeType, path)
            .WithZOrder(zOrder)
            .WithAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch)
            .WithBackgroundBrush(fillBrush)
            .WithBorder(borderThickness, borderFill, null)
            .WithChild(child);

        // Width is adjusted first, so height sees the already adjusted width. With width automatic
        // and height Absolute(40), width becomes 40 and height stays 40.
        width = AdjustMode(width, height);
        height = AdjustMode(height, width);

        return SizeCalculation.CreateDecorator(shape, width, height, margin, unitSize, horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Only Ellipse is measured as a circle. Rounded rectangles, hexagons and all other types use
    /// the rectangle unit size.
    /// </summary>
    private static double GetUnitSize(ShapeType shapeType, ModableDouble absoluteSize, double scale)
    {
        return shapeType switch
        {
            ShapeType.Ellipse =>
                SizeCalculation.CalculateGraphicalUnitSize(absoluteSize, scale, GraphicsKind.Circle),
            ShapeType.RoundedRectangle =>
                SizeCalculation.CalculateGraphicalUnitSize(absoluteSize, scale, GraphicsKind.Rectangle),
            ShapeType.Hexagon =>
                SizeCalculation.CalculateGraphicalUnitSize(absoluteSize, scale, GraphicsKind.Rectangle),
            _ =>
                SizeCalculation.CalculateGraphicalUnitSize(absoluteSize, scale, GraphicsKind.Rectangle)
        };
    }

    /// <summary>
    /// Returns `a` unchanged unless it is automatic. An automatic `a` becomes FitToContent when `b`
    /// is automatic or relative, so the shape takes its child's size. Otherwise it copies `b`.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b)
    {
        return a.State switch
        {
            ModableLengthState.Automatic => b.State switch
            {
                ModableLengthState.Automatic => ModableLength.FitToContent,
                ModableLengthState.Relative => ModableLength.FitToContent,
                _ => b
            },
            _ => a
        };
    }
}
