/*
 * Renderable page object result that also exposes its modifiable page object, its modifier
 * collection and a syntax package result.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

public interface IModifiablePageObjectResult : IRenderablePageObjectResult
{
    IModifiablePageObject ModifiablePageObject { get; }
    ModifierCollection Modifiers { get; }
    ISyntaxPackageResult Package { get; }
}
