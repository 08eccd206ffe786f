/*
 * Moves a set of table rows to a new position. The table's live structure is first turned into a
 * snapshot using the stored pipeline data and the input's kind and localization. The move is
 * applied to that snapshot, and the result becomes the structure of the returned table object.
 * Pipeline data is required at construction, while the row keys, target key and ordering are
 * stored as given.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using System;
using System.Collections.Immutable;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class MoveRowsProcess : IProcess<TableObject, TableObject>
{
    private readonly PipelineData _pipelineData;

    public MoveRowsProcess(PipelineData pipelineData, ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, Ordering ordering)
    {
        _pipelineData = pipelineData ?? throw new ArgumentNullException(nameof(pipelineData));
        FromIndices = fromIndices;
        ToIndex = toIndex;
        Ordering = ordering;
    }

    public ImmutableHashSet<StructureDimensionKey> FromIndices { get; }

    public Ordering Ordering { get; }

    public StructureDimensionKey ToIndex { get; }

    public TableObject Resolve(TableObject input)
    {
        var currentStructure = input.Structure as Structure;
        // The snapshot combines the stored pipeline data with the input's own kind and
        // localization, and MoveRows works on that snapshot rather than on the live structure.
        var snapshotStructure = currentStructure.ToSnapshot(_pipelineData, input.Kind, input.LocalizationInfo);
        var movedStructure = snapshotStructure.MoveRows(FromIndices, ToIndex, Ordering);

        return input.WithStructure(movedStructure);
    }
}
