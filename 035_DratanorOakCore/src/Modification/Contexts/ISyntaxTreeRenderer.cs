/*
 * Renders syntax into an Element. RenderNode works from a node path and a property resolver, and
 * RenderPageObject, marked Obsolete, works from a modifiable page object result.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxTreeRenderer
{
    Element RenderNode(ISyntaxNodePath path, ISyntaxPropertyResolver properties);

    [Obsolete]
    Element RenderPageObject(IModifiablePageObjectResult modifiablePageObjectResult);
}
