/*
 * Contract for a context menu entry that is shown only when it applies. IsApplicable checks the
 * selection and page object, and GetItem builds the menu item from that same pair.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.SelectionSystem;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IHidableContextMenuItem
    {
        ExtendedContextMenuItem GetItem(ISimpleSelectionManager selectionService, IModifiablePageObject pageObject);
        bool IsApplicable(ISimpleSelectionManager selectionService, IModifiablePageObject pageObject);
    }
}
