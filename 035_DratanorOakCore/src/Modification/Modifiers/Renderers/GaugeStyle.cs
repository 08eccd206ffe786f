/*
 * Collects the resolved visual settings of one gauge node into a single object. Resolve checks
 * that the path's current annotation is a GaugeSyntaxAnnotation, then fills each value from the
 * property resolver for that path. Fraction is the exception, coming from evaluating the
 * annotation's calculation, as is ZOrder, which is copied straight from the annotation. Setters
 * are private, so within this class only Resolve assigns the values.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;
using VerticalAlignment = Dratanor.Elements.Primitives.VerticalAlignment;
using Properties = Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public class GaugeStyle
{
    public Color BorderColor { get; private set; }
    public double BorderThickness { get; private set; }

    /// <summary>
    /// Result of the annotation's calculation at this path; no clamping to any range is done here.
    /// </summary>
    public double Fraction { get; private set; }
    public ModableLength Height { get; private set; }
    public HorizontalAlignment HorizontalAlignment { get; private set; }
    public Thickness Margin { get; private set; }
    public Color PrimaryFill { get; private set; }
    public Color SecondaryFill { get; private set; }
    public VerticalAlignment VerticalAlignment { get; private set; }
    public ModableLength Width { get; private set; }
    /// <summary>
    /// Taken from the annotation rather than the property resolver, so property modifications do
    /// not change it.
    /// </summary>
    public int ZOrder { get; private set; }

    public static GaugeStyle Resolve(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        // Any other annotation type throws NotSupportedException before any property is resolved.
        if (path.Current.Annotation is not GaugeSyntaxAnnotation gaugeAnnotation)
            throw new NotSupportedException("Current path is not an gauge implementation type!");

        return new GaugeStyle()
        {
            Fraction = properties.Calculations.GetCalculation(gaugeAnnotation.Calculation, path, properties),
            PrimaryFill = properties.ResolveValue<Color, Properties.FillProperty>(path),
            SecondaryFill = properties.ResolveValue<Color, Properties.SecondaryFillProperty>(path),
            BorderColor = properties.ResolveValue<Color, Properties.BorderColorProperty>(path),
            BorderThickness = properties.ResolveValue<double, Properties.BorderThicknessProperty>(path),
            Width = properties.ResolveValue<ModableLength, Properties.WidthProperty>(path),
            Height = properties.ResolveValue<ModableLength, Properties.HeightProperty>(path),
            Margin = properties.ResolveValue<Thickness, Properties.MarginProperty>(path),
            HorizontalAlignment = properties.ResolveValue<HorizontalAlignment, Properties.HorizontalAlignmentProperty>(path),
            VerticalAlignment = properties.ResolveValue<VerticalAlignment, Properties.VerticalAlignmentProperty>(path),
            ZOrder = gaugeAnnotation.ZOrder,
        };
    }
}
