/*
 * Marks a selection of dimension indices; it has no parent, and any two instances of this type
 * count as the same selection.
 */
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.Selections
{
    class DimensionIndexSelectionContainer : ISelectionNode
    {
        public ISelectionNode CreateParentSelection()
        {
            return null;
        }

        public bool IsSame(ISelection selectionContainer)
        {
            return selectionContainer is DimensionIndexSelectionContainer;
        }
    }
}
