/*
 * Contract mapping a node path and a property resolver to another path and resolver pair.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Renderers;

public interface ITextSyntaxRenderer
{
    (ISyntaxNodePath path, ISyntaxPropertyResolver properties) Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties);
}
