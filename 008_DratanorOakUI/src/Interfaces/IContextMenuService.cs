/*
 * Supplies the set of conditionally shown context menu items.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IContextMenuService
    {
        IEnumerable<IHidableContextMenuItem> ContextMenuItems { get; }
    }
}
