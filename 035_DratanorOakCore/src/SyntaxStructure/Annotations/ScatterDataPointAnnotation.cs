/*
 * Graphics annotation for one scatter point, keeping the producer, a data pointer, the constraints
 * that select the X, Y and label values, and the point's structure dimension key, all stored
 * without null checks.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>Root data pointer for a single X-Y-(label?) triplet in a scatter chart.</summary>
public sealed class ScatterDataPointAnnotation(
    ISyntaxNodeProducer producer,
    IDataPointer dataPointer,
    DataPointerConstraint pointerX,
    DataPointerConstraint pointerY,
    DataPointerConstraint label,
    StructureDimensionKey dataPointKey) :
        ISyntaxNodeAnnotation,
        IDataContainer
{
    public ISyntaxNodeProducer Producer { get; } = producer;

    public IDataPointer DataPointer { get; } = dataPointer;

    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled => false;

    public DataPointerConstraint Label { get; } = label;

    public DataPointerConstraint PointerX { get; } = pointerX;

    public DataPointerConstraint PointerY { get; } = pointerY;

    /// <summary>
    /// Written fully qualified, but it is the same type as StructureDimensionKey from the imported
    /// Tables namespace.
    /// </summary>
    public Dratanor.Oak.Core.Tables.StructureDimensionKey DataPointKey { get; } = dataPointKey;
}
