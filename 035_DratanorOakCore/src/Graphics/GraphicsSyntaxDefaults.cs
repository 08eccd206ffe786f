using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Modification;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.Graphics;

public static class GraphicsSyntaxDefaults
{
    /// <summary>
    /// Sets default colours and counts per annotation type. Bar, pie and donut gauges share one
    /// set, and shapes and chevrons share another.
    /// </summary>
    public static void ApplyAppearance(SyntaxPackageBuilder builder)
    {
        var gauges = new AnnotationTypeSelector<RatingGaugeSyntaxAnnotation>();
        // The light-gray secondary fill targets the descendants of rating gauges, not the gauges
        // themselves.
        builder.SetProperty<SecondaryFillProperty, Color>(Color.FromRgb(211, 211, 211),
            new DescendantsOfSelector(gauges));
        builder.SetProperty<FillProperty, Color>(Colors.Gold, gauges);
        // Rating gauges default to five icons.
        builder.SetProperty<IconCountProperty, int>(5, gauges);

        // Attributes for bar, pie and donut gauges: dark-gray fill and border,
        // transparent secondary fill and an explicit border thickness.
        var barGaugeLike = AnySelector.Create([
            new AnnotationTypeSelector<BarGaugeSyntaxAnnotation>(),
            new AnnotationTypeSelector<PieGaugeSyntaxAnnotation>(),
            new AnnotationTypeSelector<DonutGaugeSyntaxAnnotation>()
        ]);
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(0x46, 0x46, 0x46), barGaugeLike);
        builder.SetProperty<SecondaryFillProperty, Color>(Colors.Transparent, barGaugeLike);
        builder.SetProperty<BorderColorProperty, Color>(Color.FromRgb(0x46, 0x46, 0x46),
            barGaugeLike);
        builder.SetProperty<BorderThicknessProperty, double>(1.0, barGaugeLike);

        // Fraction text on a gauge uses the gauge's background colour (SecondaryFill)
        // rather than a fixed colour.
        builder.SetProperty<FillProperty, Color>(PropertyValueBinding.RelativePath<Color, SecondaryFillProperty>(new AncestorRelativeNodePath<IFractionGraphicsSyntaxAnnotation>()), new AnnotationTypeSelector<TextFlowGraphicsAnnotation>());

        // Shape / chevron defaults — dark-gray fill, black border colour, no border thickness.
        var shapesAndChevrons = AnySelector.Create([
            new AnnotationTypeSelector<ShapeSyntaxAnnotation>(),
            new AnnotationTypeSelector<ChevronSyntaxAnnotation>()
        ]);
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(0x46, 0x46, 0x46), shapesAndChevrons);
        builder.SetProperty<BorderColorProperty, Color>(Colors.Black, shapesAndChevrons);
        // A zero thickness leaves the black border colour with no visible effect unless a
        // thickness is set elsewhere.
        builder.SetProperty<BorderThicknessProperty, double>(0.0, shapesAndChevrons);
    }

    public static void ApplyContentAlignment(SyntaxPackageBuilder builder)
    {
        // Centres graphics horizontally inside their cells. Descendants-of-any-graphics
        // so the setting reaches regardless of annotation subtype.
        var allGraphics = new DescendantsOfSelector(new AnnotationTypeSelector<IGraphicsSyntaxAnnotation>());
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, allGraphics);
    }
}
