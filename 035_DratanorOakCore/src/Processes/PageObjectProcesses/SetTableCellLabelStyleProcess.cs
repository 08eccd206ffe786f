/*
 * Applies a text-style operation to the data labels of chosen table cells. Resolve builds a
 * customization target naming those cell keys and hands it, with the operation's TextStyleSetMode,
 * to the table's static style. The returned style is stored on a copy of the table.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetTableCellLabelStyleProcess : IProcess<TableObject, TableObject>
{
    public ImmutableHashSet<CellStructureKey> Cells { get; }
    public TextContentSetOperation Operation { get; }

    public SetTableCellLabelStyleProcess(ImmutableHashSet<CellStructureKey> cells, TextContentSetOperation operation)
    {
        Cells = cells;
        Operation = operation;
    }

    private IStaticTableObjectStyle ResolveStyle(IStaticTableObjectStyle style)
    {
        var keys = Cells.ToImmutableHashSet();

        var newTarget = new TextInSpecificCellsCustomizationTarget(keys);

        return style.ApplyDataTextStyle(
            newTarget,
            Operation.TextStyleSetMode);
    }

    public TableObject Resolve(TableObject input) => input.WithStaticStyle(ResolveStyle(input.Style));
}
