/*
 * Resets a table's columns by replacing the column dimension with an empty one. The rows are kept
 * with their sorting cleared, and the structure version is carried over.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ResetColumnStructureProcess : IProcess<TableObject, TableObject>
{
    public TableObject Resolve(TableObject input)
    {
        var tableStructure = (Tables.Structure)input.Structure;
        var rowStructure = tableStructure.RowStructure.WithClearedSorting();

        tableStructure = new Tables.Structure(Tables.DimensionStructure.Empty, rowStructure, tableStructure.Version);

        return input.WithStructure(tableStructure);
    }
}
