/*
 * Selection node for the header of a quick-find item; it has no parent, and two header selections
 * match only when they wrap the very same view model instance.
 */
using System;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.Selections
{
    public class QuickFindHeaderSelection: ISelectionNode
    {
        public QuickFindHeaderSelection(QuickFindItemVM item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public QuickFindItemVM Item { get; }

        public ISelectionNode CreateParentSelection()
        {
            return null;
        }

        public bool IsSame(ISelection selectionContainer)
        {
            // A selection of another type gives a null item here, so it never matches.
            return ReferenceEquals((selectionContainer as QuickFindHeaderSelection)?.Item, Item);
        }
    }
}
