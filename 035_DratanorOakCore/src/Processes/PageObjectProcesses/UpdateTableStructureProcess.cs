/*
 * Replaces a table's whole structure with one given up front. A null structure is rejected with
 * ArgumentNullException when the process is built, not when it runs.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using System;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class UpdateTableStructureProcess : IProcess<TableObject, TableObject>
{
    public UpdateTableStructureProcess(ITableStructure structure)
    {
        Structure = structure ?? throw new ArgumentNullException(nameof(structure));
    }

    public ITableStructure Structure { get; }

    public TableObject Resolve(TableObject input) => input.WithStructure(Structure);
}
