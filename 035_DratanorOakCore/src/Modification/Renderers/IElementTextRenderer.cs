/*
 * Contract for producing the text blocks of the node at a path from resolved properties.
 */
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Modification.Renderers;

public interface IElementTextRenderer
{
    IEnumerable<ITextBlock> Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties);
}
