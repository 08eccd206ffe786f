using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The reference to a tag filter, opened through its primary command.
    /// </summary>
    public sealed class TagFilterReferenceVM : FilterImmutableReferenceVM
    {
        public TagFilterReferenceVM(IUIManager uiManager, IUICommand primaryCommand, IUICommand secondaryCommand, PageObjectKey pageObjectKey, TagFilter filter)
            : base(uiManager, primaryCommand, secondaryCommand, pageObjectKey, filter)
        {
        }
    }
}
