/*
 * Builds context menu entries for a table page object at four levels: cells, columns, rows and the
 * table as a whole. The cell, column and row builders share one signature, taking the command
 * handlers, a selection pipeline and a cell selection service. The table-level builder takes a
 * result inspector instead. All four return immutable arrays of items.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections.Services;

namespace Dratanor.Oak.UI.ContextMenus
{
    public interface ITableObjectContextMenuItemsFactory
    {
        ImmutableArray<IContextMenuItem> GetCellMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService);

        ImmutableArray<IContextMenuItem> GetColumnMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService);

        ImmutableArray<IContextMenuItem> GetRowMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService);

        ImmutableArray<IContextMenuItem> GetTableObjectMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector);
    }
}
