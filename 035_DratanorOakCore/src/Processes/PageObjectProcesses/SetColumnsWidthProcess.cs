/*
 * Resizes a set of table columns to one grid length. The table's structure is first turned into a
 * snapshot using the stored pipeline data and the table's kind and localization. ResizeColumns is
 * then applied to the given column keys on that snapshot, and the result is set as the table's
 * structure.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetColumnsWidthProcess : IProcess<TableObject, TableObject>
{
    private readonly PipelineData _pipelineData;
    private readonly GridLength _size;
    private readonly ImmutableHashSet<StructureDimensionKey> _structureDimensionKeys;

    public SetColumnsWidthProcess(PipelineData pipelineData, ImmutableHashSet<StructureDimensionKey> structureDimensionKeys, GridLength size)
    {
        _pipelineData = pipelineData;
        _structureDimensionKeys = structureDimensionKeys;
        _size = size;
    }

    public TableObject Resolve(TableObject input)
    {
        var currentStructure = input.Structure as Structure;
        // Resizing works on the snapshot, not on the live structure, just as the row move does.
        var snapshotStructure = currentStructure.ToSnapshot(_pipelineData, input.Kind, input.LocalizationInfo);
        var changedStructure = snapshotStructure.ResizeColumns(_structureDimensionKeys, _size);
        return input.WithStructure(changedStructure);
    }
}
