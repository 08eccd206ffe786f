/*
 * Has the same shape as the bar and milestone label annotations: a text-domain, unfilled label
 * holding a producer, a data pointer and a placement.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttBracketLabelAnnotation : IStandardLabelAnnotation, IDataContainer
{
    public GanttBracketLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
    {
        LabelPlacement = labelPlacement;
        DataPointer = dataPointer;
        Producer = producer;
    }

    /// <summary>
    /// The three data properties are init-only, so an object initializer can replace any of them
    /// after the constructor has set it, while IsFilled and Domain stay fixed.
    /// </summary>
    public IDataPointer DataPointer { get; init; }

    public FilterDomain Domain
    {
        get { return FilterDomain.Text; }
    }

    public bool IsFilled { get; } = false;

    public ILabelPlacement LabelPlacement { get; init; }

    public ISyntaxNodeProducer Producer { get; init; }
}
