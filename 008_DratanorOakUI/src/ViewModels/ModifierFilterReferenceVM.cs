using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The reference to a modifier filter, opened through its primary command.
    /// </summary>
    public sealed class ModifierFilterReferenceVM : FilterImmutableReferenceVM
    {
        public ModifierFilterReferenceVM(IUIManager uiManager, IUICommand primaryCommand, IUICommand secondaryCommand, PageObjectKey pageObjectKey, ModifierFilter filter)
            : base(uiManager, primaryCommand, secondaryCommand, pageObjectKey, filter)
        {
        }
    }
}
