#nullable enable
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record FullSeriesAnnotation(
    SeriesKey Key,
    ISyntaxNodeProducer Producer,
    IDataPointer DataPointer) : IPlotSeriesAnnotation, ISyntaxNodeAnnotation, IDataContainer
{
    public FilterDomain Domain
    {
        get { return FilterDomain.Graphics; }
    }

    public bool IsFilled { get; }
}
