/*
 * Opens the dialog for editing a given filter that belongs to a page object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.UI.Services
{
    public interface IFilterToolboxManager
    {
        void OpenFilterDialog(PageObjectKey pageObjectKey, IFilter filter);
    }
}
