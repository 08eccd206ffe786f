/*
 * Builds the "Duplicate column(s)" submenu for a table page object, with a Left child and a Right
 * child. The selected column keys are read once, from the selection pipeline's last result, when
 * the menu is created. Both children bake a DuplicateColumnsCommand over that same key list and
 * differ only in Ordering. The menu may be created only while a table selection result exists for
 * the page object; otherwise CreateMenuItem throws.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.UI.Adapters;
using Dratanor.Library.Meta;
using Dratanor.UI.WpfControls;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public class DuplicateColumnsMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PageObjectKey _pageObjectKey;
    private readonly ISelectionPipeline _selectionPipeline;

    public DuplicateColumnsMenuItem(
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
    /// Walks the table's structure columns in order and keeps the selected ones, so the result
    /// follows table order, not selection order. For example, columns A, B, C with C and A selected
    /// give [A, C]. With nothing selected the array is empty, and both commands are still built
    /// with no keys.
    /// </summary>
    private static ImmutableArray<StructureDimensionResult> GetSelectedColumns(
        CellSelectionTable cellSelectionTable
    )
    {
        var columns = ImmutableArray.CreateBuilder<StructureDimensionResult>();

        foreach (var structureColumn in cellSelectionTable.CellTableResult.Structure.Columns)
            if (cellSelectionTable.IsColumnSelected(structureColumn.StructureKey))
                columns.Add(structureColumn);

        return columns.ToImmutable();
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

        ImmutableArray<StructureDimensionKey> keys = GetSelectedColumns(
                selectionResult.Value.SelectionTable
            )
            .Select(x => x.StructureKey)
            .ToImmutableArray();

        // Before inserts the copies on the left; After inserts them on the right.
        DuplicateColumnsCommand duplicateColumnsLeftCommand =
            new(keys, _pageObjectKey, Ordering.Before);

        StatefulCommandAdapter duplicateColumnsLeftAdapter =
            new(_commands.Bake(duplicateColumnsLeftCommand));

        // Only the Left child gets an explicit name as its first argument. Ctrl+D goes on Left and
        // Ctrl+Shift+D on Right.
        ExtendedContextMenuItem duplicateColumnsLeftMenuItem =
            new(
                "DuplicateColumnsLeft",
                duplicateColumnsLeftAdapter,
                "Left",
                AbstractIcons.DuplicateRow,
                ModifierKey.Ctrl + Key.D
            );

        DuplicateColumnsCommand duplicateColumnsRightCommand =
            new(keys, _pageObjectKey, Ordering.After);

        ExtendedContextMenuItem duplicateColumnsRightMenuItem =
            new(
                new StatefulCommandAdapter(_commands.Bake(duplicateColumnsRightCommand)),
                "Right",
                AbstractIcons.DuplicateRow,
                ModifierKey.Ctrl + ModifierKey.Shift + Key.D
            );

        // The parent carries no command of its own; it only groups the two children under the name
        // DuplicateColumns.
        return new ExtendedContextMenuItem("DuplicateColumns")
        {
            Icon = AbstractIcons.DuplicateRow,
            Header = "Duplicate column(s)",

            Items = { duplicateColumnsLeftMenuItem, duplicateColumnsRightMenuItem }
        };
    }
}
