using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using System.Collections.Immutable;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Moves a set of column dimension members to a new position in the table structure.
/// </summary>
public sealed class MoveColumnsProcess : IProcess<TableObject, TableObject>
{
    private readonly PipelineData _pipelineData;

    /// <summary>
    /// Initializes a new instance of the <see cref="MoveColumnsProcess"/> class.
    /// </summary>
    /// <param name="pipelineData">The pipeline data used to build the structure snapshot.</param>
    /// <param name="fromIndices">The keys of the columns to be moved.</param>
    /// <param name="toIndex">The key of the target column to move relative to.</param>
    /// <param name="ordering">Whether the columns should be placed before or after the target column.</param>
    public MoveColumnsProcess(PipelineData pipelineData,
                              ImmutableHashSet<StructureDimensionKey> fromIndices,
                              StructureDimensionKey toIndex,
                              Ordering ordering)
    {
        // The pipeline data is needed to build the snapshot in Resolve, so null is rejected when
        // the process is built.
        _pipelineData = pipelineData ?? throw new ArgumentNullException(nameof(pipelineData));

        FromIndices = fromIndices;
        ToIndex = toIndex;
        Ordering = ordering;
    }

    /// <summary>
    /// Gets the keys of the columns to be moved.
    /// </summary>
    public ImmutableHashSet<StructureDimensionKey> FromIndices { get; }

    /// <summary>
    /// Gets the ordering strategy for positioning the columns relative to the target.
    /// </summary>
    public Ordering Ordering { get; }

    /// <summary>
    /// Gets the key of the target column to move relative to, acting as the pivot for positioning.
    /// </summary>
    public StructureDimensionKey ToIndex { get; }

    /// <summary>
    /// Resolves the move operation by updating the structure within the input document object.
    /// </summary>
    /// <param name="input">The current document object containing the structure to be modified.</param>
    /// <returns>
    /// A TableObject with the updated structure containing the columns in their new positions.
    /// </returns>
    public TableObject Resolve(TableObject input)
    {
        // The structure is turned into a snapshot using the table kind and localization info. The
        // move itself is then done by MoveColumns with the stored keys and Ordering, so the cast
        // requires the input structure to be a Structure.
        var structure = ((Structure)input.Structure).ToSnapshot(_pipelineData, input.Kind, input.LocalizationInfo)
                                                    .MoveColumns(FromIndices, ToIndex, Ordering);

        // WithStructure returns a new TableObject, so the input object is left unchanged.
        return input.WithStructure(structure);
    }
}
