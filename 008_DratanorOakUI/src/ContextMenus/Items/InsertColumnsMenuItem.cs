/*
 * Builds the "Insert" context-menu entry for a table page object, which offers three column
 * operations on the columns that are currently selected. CreateMenuItem reads the latest selection
 * result for the page object from the selection pipeline, and GetSelectedColumns reduces it to
 * column keys. Each command is built from that list, passed through the command container's Bake,
 * wrapped in a StatefulCommandAdapter and attached to a child menu item. The pipeline must already
 * hold a table selection result for this page object when the menu is created.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public class InsertColumnsMenuItem : IContextMenuItem
    {
        readonly IStatefulCommandHandlerContainer _commands;
        readonly PageObjectKey _pageObjectKey;
        readonly ISelectionPipeline _selectionPipeline;

        public InsertColumnsMenuItem(
            PageObjectKey pageObjectKey,
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline) {

            _pageObjectKey     = pageObjectKey;
            // Only the page object key is taken without a null check, while the two services fail
            // fast here.
            _commands          = commands ?? throw new ArgumentNullException(nameof(commands));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        }
        /// <summary>
        /// Walks the table's column structure and keeps each column that the selection table marks
        /// as selected, so the result follows the structure's column order and is empty when no
        /// column is selected.
        /// </summary>
        static ImmutableArray<StructureDimensionKey> GetSelectedColumns(CellSelectionTable cellSelectionTable) {
            var builder = ImmutableArray.CreateBuilder<StructureDimensionKey>();

            foreach (var structureKey in cellSelectionTable.CellTableResult.Structure.Columns) {
                if (cellSelectionTable.IsColumnSelected(structureKey.StructureKey)) {
                    builder.Add(structureKey.StructureKey);
                }
            }

            return builder.ToImmutable();
        }
        public object CreateMenuItem() {
            // The selection is read once per call, so all three commands capture the columns
            // selected when the menu is built; a missing table result for this key throws rather
            // than yielding an empty menu.
            Maybe<TableObjectSelectionResult> pageSelectionResult = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(_pageObjectKey);
            if (!pageSelectionResult.HasValue) throw new InvalidOperationException("Cannot create item without a selection result");

            var selectedColumns     = GetSelectedColumns(pageSelectionResult.Value.SelectionTable);
            // The new empty columns go before the selection, which matches the "Left" item
            // identifier.
            var insertLeftCommand   = new InsertDimensionsCommand(selectedColumns, _pageObjectKey, Ordering.Before, DimensionDirection.Column);
            var insertLeftAdapter   = new StatefulCommandAdapter(_commands.Bake(insertLeftCommand));
            var insertLeft          = new ExtendedContextMenuItem("InsertColumnsLeft",  insertLeftAdapter,   "Empty", AbstractIcons.InsertRight);

            // Uses the same column list and page object as the empty insert, but its placement
            // comes from the Core.Tables Ordering type, not the aliased Dimensions one.
            var duplicateRightCommand  = new DuplicateColumnsCommand(selectedColumns, _pageObjectKey, Core.Tables.Ordering.Before);
            var duplicateRightAdapter  = new StatefulCommandAdapter(_commands.Bake(duplicateRightCommand));
            var duplicateRight         = new ExtendedContextMenuItem("DuplicateColumnsLeft", duplicateRightAdapter,  "Linked", AbstractIcons.DuplicateRight);

            var copyRightCommand       = new CopyDimensionsCommand(selectedColumns, _pageObjectKey, Ordering.Before, DimensionDirection.Column);
            var copyRightAdapter       = new StatefulCommandAdapter(_commands.Bake(copyRightCommand));
            var copyRight              = new ExtendedContextMenuItem("CopyColumnsLeft",    copyRightAdapter,    "Duplicate", AbstractIcons.Excel_CopyColumns);

            // The parent item groups the three children under one "Insert" header, in the order
            // they are added.
            return new ExtendedContextMenuItem("InsertColumns") {
                Header = "Insert",
                Icon = AbstractIcons.InsertRight,
                Items = {
                    insertLeft,
                    duplicateRight,
                    copyRight
                }
            };
        }
    }
}
