using System.Collections.Generic;

namespace Dratanor.SelectionSystem
{
    /// <summary>
    /// Used to notify the selection manager to automatically add a parent selection to fulfill the missing root selections
    /// </summary>
    public interface ICommonRootFilterGroup : IEnumerable<ISelectionNode>
    {
        /// <summary>
        /// Called when the group enumerates empty, so SelectOnly can still select a parent instead
        /// of clearing.
        /// </summary>
        ISelectionNode CreateParentSelection();
    }
}
