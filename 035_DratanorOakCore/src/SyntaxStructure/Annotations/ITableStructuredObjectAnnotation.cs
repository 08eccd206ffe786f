/*
 * Annotation for a table-structured object, giving its resolved columns and rows as immutable
 * arrays of structure dimension results.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface ITableStructuredObjectAnnotation : ISyntaxNodeAnnotation
{
    ImmutableArray<StructureDimensionResult> Columns { get; }
    ImmutableArray<StructureDimensionResult> Rows { get; }
}
