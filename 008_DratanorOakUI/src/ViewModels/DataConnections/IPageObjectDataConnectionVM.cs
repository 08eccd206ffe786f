/*
 * Injectable, viewable view model pointed at a page object's data connection by passing its key to
 * Set.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface IPageObjectDataConnectionVM : IInjectableViewModel, IViewable
    {
        void Set(PageObjectKey pageObjectKey);
    }
}
