/*
 * Collects the style values needed to draw a fraction graphic for one syntax node into a single
 * object. Resolve first requires the node's annotation to be a fraction-graphics annotation. It
 * then computes the fraction through the calculation that annotation names and reads each fill,
 * border, size, margin and alignment value from the property resolver for that path. The
 * properties have private setters, so only Resolve assigns them.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public sealed class FractionGraphicsStyle
{
    public static FractionGraphicsStyle Resolve(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        // Any other annotation type throws NotSupportedException, so callers must only pass paths
        // whose current node is a fraction graphic.
        if (path.Current.Annotation is not IFractionGraphicsSyntaxAnnotation annotation)
        {
            throw new NotSupportedException("Current path is not a calculated fraction graphic.");
        }

        // The fraction comes from the annotation's calculation, evaluated for this path, rather
        // than from a property.
        var fraction = properties.Calculations.GetCalculation<double>(annotation.Calculation, path, properties);

        var primaryFill = properties.ResolveValue<Color, FillProperty>(path);
        var secondaryFill = properties.ResolveValue<Color, SecondaryFillProperty>(path);
        var borderColor = properties.ResolveValue<Color, BorderColorProperty>(path);
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);

        // ZOrder is the only value read from the annotation itself instead of being resolved as a
        // property.
        return new FractionGraphicsStyle
        {
            Fraction = fraction,
            PrimaryFill = primaryFill,
            SecondaryFill = secondaryFill,
            BorderColor = borderColor,
            BorderThickness = borderThickness,
            Width = width,
            Height = height,
            Margin = margin,
            HorizontalAlignment = horizontalAlignment,
            VerticalAlignment = verticalAlignment,
            ZOrder = annotation.ZOrder
        };
    }

    public Color BorderColor { get; private set; }

    public double BorderThickness { get; private set; }

    public double Fraction { get; private set; }

    public ModableLength Height { get; private set; }

    public HorizontalAlignment HorizontalAlignment { get; private set; }

    public Thickness Margin { get; private set; }

    public Color PrimaryFill { get; private set; }

    public Color SecondaryFill { get; private set; }

    public VerticalAlignment VerticalAlignment { get; private set; }

    public ModableLength Width { get; private set; }

    public int ZOrder { get; private set; }
}
