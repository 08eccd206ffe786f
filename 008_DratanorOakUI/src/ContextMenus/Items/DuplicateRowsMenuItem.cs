/*
 * Builds the "Duplicate row(s)" submenu for a table page object, with an Above child and a Below
 * child. The selected row keys are read once, from the selection pipeline's last result, when the
 * menu is created. Both children bake a DuplicateRowsCommand over that same key list and differ
 * only in Ordering. The menu may be created only while a table selection result exists for the
 * page object; otherwise CreateMenuItem throws.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.UI.WpfControls;
using Dratanor.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;
using Dratanor.Oak.UI.Adapters;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public class DuplicateRowsMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PageObjectKey _pageObjectKey;
    private readonly ISelectionPipeline _selectionPipeline;

    public DuplicateRowsMenuItem(
        ISelectionPipeline selectionPipeline,
        IStatefulCommandHandlerContainer commands,
        PageObjectKey pageObjectKey
    )
    {
        _selectionPipeline =
            selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        _pageObjectKey = pageObjectKey;
    }

    /// <summary>
    /// Walks the table's structure rows top to bottom and keeps the selected ones, so the result
    /// follows table order, not selection order. For example, rows 1, 2, 3 with 3 and 1 selected
    /// give [1, 3]. With nothing selected the array is empty, and both commands are still built
    /// with no keys.
    /// </summary>
    private static ImmutableArray<StructureDimensionResult> GetSelectedRows(
        CellSelectionTable cellSelectionTable
    )
    {
        var rows = ImmutableArray.CreateBuilder<StructureDimensionResult>();

        foreach (var structureRow in cellSelectionTable.CellTableResult.Structure.Rows)
            if (cellSelectionTable.IsRowSelected(structureRow.StructureKey))
                rows.Add(structureRow);

        return rows.ToImmutable();
    }

    public object CreateMenuItem()
    {
        Maybe<TableObjectSelectionResult> selectionResult =
            _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(
                _pageObjectKey
            );

        // A missing selection result is treated as a caller error, not as a reason to return an
        // empty menu.
        if (!selectionResult.HasValue)
            throw new InvalidOperationException(
                "Cannot create item without a selection result"
            );

        ImmutableArray<StructureDimensionKey> keys = GetSelectedRows(
                selectionResult.Value.SelectionTable
            )
            .Select(x => x.StructureKey)
            .ToImmutableArray();

        // Before inserts the copies above; After inserts them below, matching the Above and Below
        // labels.
        DuplicateRowsCommand duplicateRowsLeftCommand =
            new(keys, _pageObjectKey, Ordering.Before);

        StatefulCommandAdapter duplicateRowsLeftAdapter =
            new(_commands.Bake(duplicateRowsLeftCommand));

        // Only the Above child gets an explicit name as its first argument. Ctrl+D goes on Above
        // and Ctrl+Shift+D on Below.
        ExtendedContextMenuItem duplicateRowsLeftMenuItem =
            new(
                "DuplicateRowsLeft",
                duplicateRowsLeftAdapter,
                "Above",
                AbstractIcons.DuplicateRow,
                ModifierKey.Ctrl + Key.D
            );

        DuplicateRowsCommand duplicateRowsRightCommand =
            new(keys, _pageObjectKey, Ordering.After);

        ExtendedContextMenuItem duplicateRowsRightMenuItem =
            new(
                new StatefulCommandAdapter(_commands.Bake(duplicateRowsRightCommand)),
                "Below",
                AbstractIcons.DuplicateRow,
                ModifierKey.Ctrl + ModifierKey.Shift + Key.D
            );

        // The parent carries no command of its own; it only groups the two children under the name
        // DuplicateRows.
        return new ExtendedContextMenuItem("DuplicateRows")
        {
            Icon = AbstractIcons.DuplicateRow,
            Header = "Duplicate row(s)",

            Items = { duplicateRowsLeftMenuItem, duplicateRowsRightMenuItem }
        };
    }
}
