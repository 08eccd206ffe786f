/*
 * Builds a property editor view model for a filter on a page object, given the window and the
 * stateful command container it receives.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Services
{
    public interface IFilterViewModelFactory
    {
        IPropertyEditVM<IFilter> CreateViewModel(IFilter filter, PageObjectKey pageObjectKey, IWindow window, IStatefulCommandHandlerContainer commands);
    }
}
