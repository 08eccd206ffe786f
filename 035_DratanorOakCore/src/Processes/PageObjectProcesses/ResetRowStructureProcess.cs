/*
 * Resets a table's rows by replacing the row dimension with an empty one. The column dimension is
 * kept with its sorting cleared, and the structure version is carried over.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ResetRowStructureProcess : IProcess<TableObject, TableObject>
{
    public TableObject Resolve(TableObject input)
    {
        var tableStructure = (Tables.Structure)input.Structure;
        var columnStructure = tableStructure.ColumnStructure.WithClearedSorting();

        tableStructure = new Tables.Structure(columnStructure, Tables.DimensionStructure.Empty, tableStructure.Version);

        return input.WithStructure(tableStructure);
    }
}
