/*
 * Selection node for a quick-find item that can hand back a parent node given at construction, so
 * the selection system can walk up from it; two selections match only on the same view model
 * instance.
 */
using System;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.Selections
{
    public class QuickFindSelection: ISelectionNode
    {
        private readonly ISelectionNode _parentSelection;
        public QuickFindSelection(QuickFindItemVM item, ISelectionNode parentSelection)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            // Null is accepted and simply means the node has no parent.
            _parentSelection = parentSelection;
        }

        public QuickFindItemVM Item { get; }

        public ISelectionNode CreateParentSelection()
        {
            return _parentSelection;
        }

        public bool IsSame(ISelection selectionContainer)
        {
            return ReferenceEquals((selectionContainer as QuickFindSelection)?.Item, Item);
        }
    }
}
