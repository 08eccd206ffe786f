/*
 * Builds context menu entries for one Gantt page object, identified by its key, using a container
 * of stateful command handlers.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ContextMenus
{
    public interface IGanttObjectContextMenuItemsFactory
    {
        IEnumerable<IContextMenuItem> GetGanttObjectContextMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands);
    }
}
