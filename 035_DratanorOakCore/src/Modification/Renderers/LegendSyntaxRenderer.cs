/*
 * Renders a legend as a wrap panel of its rendered children inside a legend element. When the
 * legend was produced by a chart legend object, that object's horizontal alignment sets the
 * panel's line alignment.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Elements;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class LegendSyntaxRenderer
: IModifierSyntaxNodeRenderer<LegendAnnotation>
{
    public static Element Render(ISyntaxNodePath path,
        LegendAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties)
    {
        // Top is kept for producers that are not a ChartLegendObject.
        var lineAlignment = LineAlignment.Top;

        if (annotation.Producer is ChartLegendObject chartLegend)
        {
            // Maps Center to Center and Right to Bottom. Left and any other value fall to Top.
            lineAlignment = chartLegend.HorizontalAlignment switch
            {
                HorizontalAlignment.Center => LineAlignment.Center,
                HorizontalAlignment.Right => LineAlignment.Bottom,
                _ => LineAlignment.Top
            };
        }

        var wrapPanel = WrapPanel.Create()
            .WithLineAlignment(lineAlignment)
            .WithChildren(childRenderer.Render());

        return LegendElement.Create(path).AddChild(wrapPanel);
    }
}
