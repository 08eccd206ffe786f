using System.Collections.Generic;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.ContextMenus.Items;

namespace Dratanor.Oak.UI.ContextMenus
{
    /// <summary>
    /// A Gantt chart's context menu: duplicate and delete.
    /// </summary>
    public sealed class GanttObjectContextMenuItemsFactory : IGanttObjectContextMenuItemsFactory
    {
        public IEnumerable<IContextMenuItem> GetGanttObjectContextMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            yield return new DuplicatePageObjectMenuItem(commands, pageObjectKey);
            yield return new DeletePageObjectMenuItem(commands, pageObjectKey);
        }
    }
}
