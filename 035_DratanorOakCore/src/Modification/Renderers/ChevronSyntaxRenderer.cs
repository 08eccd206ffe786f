/*
 * Renders a chevron syntax node as a sized chevron shape around its rendered children. MakeChevron
 * resolves the visual and layout properties and pads the content away from the pointed side. It
 * then reconciles the width and height modes with AdjustMode and passes the shape to
 * SizeCalculation.CreateDecorator for final sizing and alignment. Render only forwards to it, and
 * the annotation is not read.
 */
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class ChevronSyntaxRenderer : IModifierSyntaxNodeRenderer<ChevronSyntaxAnnotation>{
    /// <summary>
    /// Picks the length mode for one axis from the other axis, and only an automatic length
    /// changes. If the other axis is automatic or relative, it becomes fit-to-size. If the other is
    /// absolute or fit-to-size, it copies the other. Every non-automatic length is returned
    /// unchanged.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b){
        return (a.State, b.State) switch{
            (ModableLengthState.Automatic, ModableLengthState.Automatic or ModableLengthState.Relative) => ModableLength.FitToSize,
            (ModableLengthState.Automatic, ModableLengthState.Absolute or ModableLengthState.FitToSize) => b,
            _ => a
        };
    }

    private static Element MakeChevron(ISyntaxNodePath path, IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties){
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var skewThickness = properties.ResolveValue<double, SkewProperty>(path);
        var isFlatChevron = properties.ResolveValue<bool, FlatChevronProperty>(path);
        var shapeDirection = properties.ResolveValue<ShapeDirection, ShapeDirectionProperty>(path);
        var fill = new SolidColorBrush(properties.ResolveValue<Color, FillProperty>(path));
        var borderColor = properties.ResolveValue<Color, BorderColorProperty>(path);
        var borderThicknessValue = properties.ResolveValue<double, BorderThicknessProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);
        var scale = properties.ResolveValue<double, ScaleProperty>(path);

        // The unit size comes from an automatic base, the resolved scale and the chevron kind, and
        // the decorator uses it to turn the lengths into sizes.
        double unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, scale, GraphicsKind.Chevron);

        // The skew becomes a margin on the side the chevron points to, which keeps content clear
        // of the tip. For example, Right with a skew of 10 gives a right margin of 10. Left, and
        // any direction not listed, puts it on the left.
        Thickness skew = shapeDirection switch{
            ShapeDirection.Right => new Thickness(0, 0, skewThickness, 0),
            ShapeDirection.Up => new Thickness(0, skewThickness, 0, 0),
            ShapeDirection.Down => new Thickness(0, 0, 0, skewThickness),
            _ => new Thickness(skewThickness, 0, 0, 0)
        };

        var innerPanel = DefaultPanel.Create().WithChildren(childRenderer.Render()).WithMargin(skew);

        var chevron = ChevronElement.Create(path, shapeDirection, skewThickness, isFlatChevron).WithZOrder(zOrder)
            .WithBackgroundBrush(fill)
            .WithBorder(borderThicknessValue, borderColor)
            .WithChild(innerPanel);

        // Order matters: width is adjusted against the original height, and height against the
        // already adjusted width. If both are automatic, width becomes FitToSize, and height then
        // sees FitToSize and copies it. If width is automatic and height is absolute 50, width
        // becomes absolute 50 and height stays.
        width = AdjustMode(width, height);
        height = AdjustMode(height, width);

        return SizeCalculation.CreateDecorator(chevron, width, height, margin, unitSize, horizontalAlignment, verticalAlignment);
    }

    public static Element? Render(ISyntaxNodePath path, ChevronSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties){
        return MakeChevron(path, childRenderer, properties);
    }
}
