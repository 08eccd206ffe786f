using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// A factory for creating property edits view models for specific <see cref="IPageObject"/> types.
    /// </summary>
    public interface IPageObjectViewModelFactory
    {
        /// <summary>
        /// Creates a viewmodel for editing the properties of the given page object.
        /// </summary>
        /// <param name="pageObject">The target <see cref="IPageObject"/>.</param>
        /// <param name="uiManager">Current <see cref="IUIManager"/>.</param>
        /// <param name="viewModelFactory">Current <see cref="IEditorViewModelFactory"/>.</param>
        IPropertyEditVM<IPageObjectResult, IPageObject> CreateViewModel(IPageObject pageObject, IUIManager uiManager, IEditorViewModelFactory viewModelFactory);
    }
}
