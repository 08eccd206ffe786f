/*
 * Table-shaped structure result: column and row dimension results, plus GetCell, which takes the
 * column index first and then the row index.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes;

public interface IStructureResult
{
    ImmutableArray<StructureDimensionResult> Columns { get; }
    ImmutableArray<StructureDimensionResult> Rows { get; }
    TableCell GetCell(int columnIndex, int rowIndex);
}
