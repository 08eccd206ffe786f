/*
 * Renders Harvey ball nodes by passing only the path and property resolver to
 * CircularFractionGraphicsRenderer. Both the annotation and the child renderer are left unused, so
 * the output depends entirely on the properties resolved for the path.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public sealed class HarveyBallSyntaxRenderer : IModifierSyntaxNodeRenderer<HarveyBallSyntaxAnnotation>
{
    public static Element Render(ISyntaxNodePath path, HarveyBallSyntaxAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        return CircularFractionGraphicsRenderer.Render(path, properties);
    }
}
