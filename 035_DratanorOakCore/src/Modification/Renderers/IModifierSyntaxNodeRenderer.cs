/*
 * Render is static abstract, so it is called through a type parameter constrained to this
 * interface rather than on an instance. Each implementation fixes its own annotation type.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;

using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IModifierSyntaxNodeRenderer<TAnnotation>
    where TAnnotation : ISyntaxNodeAnnotation
{
    static abstract Element Render(
        ISyntaxNodePath path,
        TAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties
        );
}
