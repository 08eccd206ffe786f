/*
 * Sets the height of selected table rows in three steps. The table structure becomes a snapshot
 * built with the pipeline data, kind and localization info. The keyed rows are resized to one
 * GridLength, and the result is stored as the table's new structure.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetRowsHeightProcess : IProcess<TableObject, TableObject>
{
    private readonly PipelineData _pipelineData;
    private readonly GridLength _size;
    private readonly ImmutableHashSet<StructureDimensionKey> _structureDimensionKeys;

    public SetRowsHeightProcess(
        PipelineData pipelineData,
        ImmutableHashSet<StructureDimensionKey> structureDimensionKeys,
        GridLength size)
    {
        _pipelineData = pipelineData;
        _structureDimensionKeys = structureDimensionKeys;
        _size = size;
    }

    public TableObject Resolve(TableObject input)
    {
        // The cast requires the table's structure to be a Structure; any other ITableStructure
        // implementation throws InvalidCastException here.
        var structure = ((Structure)input.Structure)
            .ToSnapshot(_pipelineData, input.Kind, input.LocalizationInfo)
            .ResizeRows(_structureDimensionKeys, _size);

        return input.WithStructure(structure);
    }
}
