/*
 * Ties a plot category to its structure dimension and a partial data pointer, storing all three
 * arguments without null checks, with filter domain None.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class PlotCategoryAnnotation(
    ISyntaxNodeProducer producer,
    StructureDimensionKey structureDimensionKey,
    PartialDataPointer dataPointer) :
        ISyntaxNodeAnnotation,
            IDataContainer
{
    public ISyntaxNodeProducer Producer { get; } = producer;

    /// <inheritdoc/>
    public StructureDimensionKey StructureDimensionKey { get; } = structureDimensionKey;

    public FilterDomain Domain => FilterDomain.None;
    
    public IDataPointer DataPointer { get; } = dataPointer;

    public bool IsFilled { get; } = false;

    /// <summary>
    /// Comes from the same argument as DataPointer, exposed with its concrete type so callers need
    /// no cast.
    /// </summary>
    public PartialDataPointer PartialDataPointer { get; } = dataPointer;
}
