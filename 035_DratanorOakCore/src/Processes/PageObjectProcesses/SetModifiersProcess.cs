using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Replaces the modifier collection of any modifiable page object with the collection given at
/// construction; the same collection goes to every object resolved.
/// </summary>
public sealed class SetModifiersProcess : IProcess<IModifiablePageObject,IModifiablePageObject>
{
    private readonly ModifierCollection _modifiers;
    public SetModifiersProcess(ModifierCollection modifiers)
    {
        _modifiers = modifiers;
    }
    
    public IModifiablePageObject Resolve(IModifiablePageObject pageObject)
    {
        return pageObject.WithModifiers(_modifiers);
    }
}
