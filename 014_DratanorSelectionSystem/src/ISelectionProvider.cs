/*
 * Supplies a sequence of selection nodes through Selections.
 */
using System.Collections.Generic;

namespace Dratanor.SelectionSystem
{
    public interface ISelectionProvider
    {
        IEnumerable<ISelectionNode> Selections { get; }
    }
}
