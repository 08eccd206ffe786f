/*
 * Contract for turning syntax structure into elements, covering a single node, all children of a
 * path, or a modifiable page object result.
 */
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxTreeRenderer
{
    ImmutableArray<Element> RenderChildren(ISyntaxNodePath path, ISyntaxPropertyResolver syntaxPropertyResolver);

    Element RenderNode(ISyntaxNodePath path, ISyntaxPropertyResolver properties);

    Element RenderPageObject(IModifiablePageObjectResult modifiablePageObjectResult);
}
