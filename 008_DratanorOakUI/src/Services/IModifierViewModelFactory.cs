/*
 * Builds a property editor view model for a modifier on a page object; the editor takes
 * IModifierResult values as input and is typed to output IModifier.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels;


namespace Dratanor.Oak.UI.Services
{
    public interface IModifierViewModelFactory
    {
        IPropertyEditVM<IModifierResult, IModifier> CreateViewModel(IModifier modifier, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands);
    }
}
