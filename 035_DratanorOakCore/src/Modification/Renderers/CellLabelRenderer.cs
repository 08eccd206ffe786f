/*
 * Builds a chart label element for a cell-label syntax node by wrapping the node's single rendered
 * child. The child's own margin is reset to zero, and the node's resolved margin and z-order go on
 * the outer label, so spacing is applied only once.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class CellLabelRenderer : IModifierSyntaxNodeRenderer<CellLabelAnnotation>{
    public static Element? Render(ISyntaxNodePath path, CellLabelAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties){
        // RenderToSingleChild may give null; the null-conditional call then hands null to
        // WithChild instead of throwing.
        var child = childRenderer.RenderToSingleChild()?.WithMargin(Thickness.Zero);
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);

        return ChartLabelElement.Create(path).WithChild(child).WithMargin(margin).WithZOrder(zOrder);
    }
}
