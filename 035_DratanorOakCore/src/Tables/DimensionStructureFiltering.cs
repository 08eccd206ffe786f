/*
 * Filters an immutable array of structure dimension results. As written, it returns the input
 * array unchanged and does not read the definition, data or key generator.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.Tables;

public static class DimensionStructureFiltering
{
    public static ImmutableArray<StructureDimensionResult> Filter
    (
        ImmutableArray<StructureDimensionResult> input,
        FilterDefinition? definition,
        PipelineData data,
        Func<DataDimensionKey, DataDimensionKey, CellDataKey> cellDataKeyGenerator
    )
    {
        return input;
    }
}
