/*
 * Holds the producer, data pointer and label placement of a milestone label as a text-domain
 * annotation that is not filled; the values are fixed at construction.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttMilestoneLabelAnnotation : IStandardLabelAnnotation, IDataContainer
{
    public GanttMilestoneLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
    {
        Producer = producer;
        DataPointer = dataPointer;
        LabelPlacement = labelPlacement;
    }

    /// <summary>
    /// Returns the constructor's pointer as is, since the annotation keeps no label data of its
    /// own.
    /// </summary>
    public IDataPointer DataPointer { get; }

    public FilterDomain Domain
    {
        get { return FilterDomain.Text; }
    }

    public bool IsFilled { get; } = false;

    public ILabelPlacement LabelPlacement { get; }

    public ISyntaxNodeProducer Producer { get; }
}
