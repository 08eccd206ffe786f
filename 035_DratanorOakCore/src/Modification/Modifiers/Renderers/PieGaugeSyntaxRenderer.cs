/*
 * Renders pie gauge nodes through the same CircularFractionGraphicsRenderer call that
 * HarveyBallSyntaxRenderer uses. The two node types therefore differ only in the properties
 * resolved for their path, since the annotation and child renderer are not passed on.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public sealed class PieGaugeSyntaxRenderer : IModifierSyntaxNodeRenderer<PieGaugeSyntaxAnnotation>
{
    public static Element Render(ISyntaxNodePath path, PieGaugeSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        return CircularFractionGraphicsRenderer.Render(path, properties);
    }
}
