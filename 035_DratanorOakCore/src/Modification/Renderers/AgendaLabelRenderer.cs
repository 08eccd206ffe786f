/*
 * Wraps an agenda label's text in a chart label element. It renders the first direct
 * TextFlowSyntaxAnnotation descendant through the shared renderer and makes the result the label's
 * child.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Renderers;

public static class AgendaLabelRenderer
{
    public static Element? Render(ISyntaxNodePath path, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
    {
        var child = path
        .GetDirectDescendents<TextFlowSyntaxAnnotation>()
        .FirstOrDefault();

        // With no text flow child, the caller gets null instead of an empty label.
        if (child is null)
            return null;

        var element = renderer.RenderNode(child, properties);

        return ChartLabelElement.Create(path).WithChild(element);
    }
}
