using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.UI.ContextMenus.Items;

namespace Dratanor.Oak.UI.ContextMenus
{
    /// <summary>
    /// The table's context menus: cells can be merged, columns and rows inserted or duplicated,
    /// and the whole table duplicated or deleted.
    /// </summary>
    public sealed class TableObjectContextMenuItemsFactory : ITableObjectContextMenuItemsFactory
    {
        public ImmutableArray<IContextMenuItem> GetCellMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService)
            => ImmutableArray.Create<IContextMenuItem>(
                new MergeCellsMenuItem(commands, pageObjectKey));

        public ImmutableArray<IContextMenuItem> GetColumnMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService)
            => ImmutableArray.Create<IContextMenuItem>(
                new InsertColumnsMenuItem(pageObjectKey, commands, selectionPipeline),
                new DuplicateColumnsMenuItem(selectionPipeline, commands, pageObjectKey));

        public ImmutableArray<IContextMenuItem> GetRowMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, CellSelectionService cellSelectionService)
            => ImmutableArray.Create<IContextMenuItem>(
                new InsertRowsMenuItem(pageObjectKey, commands, selectionPipeline),
                new DuplicateRowsMenuItem(selectionPipeline, commands, pageObjectKey));

        public ImmutableArray<IContextMenuItem> GetTableObjectMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector)
            => ImmutableArray.Create<IContextMenuItem>(
                new DuplicatePageObjectMenuItem(commands, pageObjectKey),
                new DeletePageObjectMenuItem(commands, pageObjectKey));
    }
}
