/*
 * Groups commands and presents them as a sequence of context menu items.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.UI.ContextMenus
{
    public interface ICommandBag
    {
        IEnumerable<IContextMenuItem> AsContextMenu();
    }
}
