/*
 * Builds the "Insert" context-menu entry for a table page object, which offers three row
 * operations on the rows that are currently selected. CreateMenuItem reads the latest selection
 * result for the page object from the selection pipeline, and GetSelectedRows reduces it to row
 * keys. Each command is built from that list, passed through the command container's Bake, wrapped
 * in a StatefulCommandAdapter and attached to a child menu item. All three operations place their
 * results after the selection, and a table selection result for the page object must exist before
 * the menu is created.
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
    public class InsertRowsMenuItem : IContextMenuItem
    {
        readonly IStatefulCommandHandlerContainer _commands;
        readonly PageObjectKey _pageObjectKey;
        readonly ISelectionPipeline _selectionPipeline;

        public InsertRowsMenuItem(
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
        /// Keeps each row of the table structure that the selection table marks as selected, in
        /// structure order. With no row selected the array is empty, and every command below still
        /// receives it.
        /// </summary>
        static ImmutableArray<StructureDimensionKey> GetSelectedRows(CellSelectionTable cellSelectionTable) {
            var builder = ImmutableArray.CreateBuilder<StructureDimensionKey>();

            foreach (var structureKey in cellSelectionTable.CellTableResult.Structure.Rows) {
                if (cellSelectionTable.IsRowSelected(structureKey.StructureKey)) {
                    builder.Add(structureKey.StructureKey);
                }
            }

            return builder.ToImmutable();
        }
        public object CreateMenuItem() {
            // The selection is read once per call, so the commands hold the rows selected when the
            // menu is built; a missing table result for this key throws.
            Maybe<TableObjectSelectionResult> pageSelectionResult = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(_pageObjectKey);
            if (!pageSelectionResult.HasValue) throw new InvalidOperationException("Cannot create item without a selection result");

            var selectedRows = GetSelectedRows(pageSelectionResult.Value.SelectionTable);
            // The new empty rows go after the selection, matching the InsertDown icon even though
            // the variables say "Left".
            var insertLeftCommand = new InsertDimensionsCommand(selectedRows, _pageObjectKey, Ordering.After, DimensionDirection.Row);
            var insertLeftAdapter = new StatefulCommandAdapter(_commands.Bake(insertLeftCommand));
            var insertLeft        = new ExtendedContextMenuItem("InsertRowsLeft", insertLeftAdapter, "Empty", AbstractIcons.InsertDown);

            // Uses the Core.Tables Ordering type rather than the aliased Dimensions one, and also
            // places its rows after the selection.
            var duplicateRightCommand  = new DuplicateRowsCommand(selectedRows, _pageObjectKey, Core.Tables.Ordering.After);
            var duplicateRightAdapter  = new StatefulCommandAdapter(_commands.Bake(duplicateRightCommand));
            // This child is created without an identifier string, unlike the other two, and takes
            // only the adapter, label and icon.
            var duplicateRight         = new ExtendedContextMenuItem(duplicateRightAdapter, "Linked", AbstractIcons.DuplicateRight);

            // The copied rows go after the selection, where the column menu puts its copies
            // before it.
            var copyRightCommand       = new CopyDimensionsCommand(selectedRows, _pageObjectKey, Ordering.After, DimensionDirection.Row);
            var copyRightAdapter       = new StatefulCommandAdapter(_commands.Bake(copyRightCommand));
            var copyRight              = new ExtendedContextMenuItem("CopyRowsUp", copyRightAdapter, "Duplicate", AbstractIcons.Excel_CopyColumns);

            // The parent item groups the three children under one "Insert" header with the
            // downward insert icon, in the order they are added.
            return new ExtendedContextMenuItem("InsertRows") {
                Header = "Insert",
                Icon = AbstractIcons.InsertDown,
                Items = {
                    insertLeft,
                    duplicateRight,
                    copyRight
                }
            };
        }
    }
}
