/*
 * Renders a gauge node by delegating to a bar, pie or donut renderer chosen from the gauge's child
 * annotation. Render takes the first direct descendant implementing IGaugeAnnotation and switches
 * on its annotation type. It hands the chosen sub-renderer the gauge's own path together with that
 * child annotation. A missing child or an unrecognised child type throws NotSupportedException.
 */
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class GaugeSyntaxRenderer : IModifierSyntaxNodeRenderer<GaugeSyntaxAnnotation>
{
    private readonly IModifierSyntaxNodeRenderer<BarGaugeSyntaxAnnotation> _barGaugeRenderer;
    private readonly IModifierSyntaxNodeRenderer<DonutGaugeSyntaxAnnotation> _donutGaugeRenderer;
    private readonly IModifierSyntaxNodeRenderer<PieGaugeSyntaxAnnotation> _pieGaugeRenderer;

    public GaugeSyntaxRenderer(
        IModifierSyntaxNodeRenderer<BarGaugeSyntaxAnnotation> barGaugeRenderer,
        IModifierSyntaxNodeRenderer<PieGaugeSyntaxAnnotation> pieGaugeRenderer,
        IModifierSyntaxNodeRenderer<DonutGaugeSyntaxAnnotation> donutGaugeRenderer)
    {
        // All three sub-renderers are required; a null one fails at construction rather than at
        // render time.
        _barGaugeRenderer = barGaugeRenderer ?? throw new ArgumentNullException(nameof(barGaugeRenderer));
        _pieGaugeRenderer = pieGaugeRenderer ?? throw new ArgumentNullException(nameof(pieGaugeRenderer));
        _donutGaugeRenderer = donutGaugeRenderer ?? throw new ArgumentNullException(nameof(donutGaugeRenderer));
    }

    public Element Render(ISyntaxNodePath path, GaugeSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        // Only the first matching descendant is used; any further gauge children are ignored.
        var gaugeNode = path.GetDirectDescendents<IGaugeAnnotation>().MaybeFirst();

        if (!gaugeNode.HasValue)
        {
            throw new NotSupportedException("Missing child node for GaugeSyntaxAnnotation.");
        }

        // The annotation parameter is not consulted; the choice rests solely on the child's
        // annotation type.
        switch (gaugeNode.Value.Current.Annotation)
        {
            case BarGaugeSyntaxAnnotation barGauge:
                return _barGaugeRenderer.Render(path, barGauge, childRenderer, properties);

            case PieGaugeSyntaxAnnotation pieGauge:
                return _pieGaugeRenderer.Render(path, pieGauge, childRenderer, properties);

            case DonutGaugeSyntaxAnnotation donutGauge:
                return _donutGaugeRenderer.Render(path, donutGauge, childRenderer, properties);

            default:
                throw new NotSupportedException($"Unsupported gauge type {gaugeNode.Value.Current.Annotation}.");
        }
    }
}
