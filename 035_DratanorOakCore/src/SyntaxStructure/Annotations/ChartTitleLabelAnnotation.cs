/*
 * Text-domain label annotation for a chart title that holds a producer and a data pointer and is
 * also marked as a write-in label. The constructor fixes the placement to the centred inside
 * position, and it cannot change afterwards.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ChartTitleLabelAnnotation : ILabelAnnotation, IDataContainer, IWriteInLabelAnnotation
{
    public ChartTitleLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
    {
        Producer = producer;
        DataPointer = dataPointer;
        LabelPlacement = Plotting.LabelPlacementInside.Center;
    }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Text;

    public bool IsFilled => false;

    public ILabelPlacement? LabelPlacement { get; }

    public ISyntaxNodeProducer Producer { get; }
}
