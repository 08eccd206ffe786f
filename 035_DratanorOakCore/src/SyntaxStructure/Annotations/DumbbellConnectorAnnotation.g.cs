#nullable enable
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record DumbbellConnectorAnnotation(
    ISyntaxNodeProducer Producer,
    SeriesKey? MaxDimension,
    SeriesKey? MinDimension,
    ChartDirection ChartDirection) : ISyntaxNodeAnnotation
{
    public FilterDomain Domain
    {
        get { return FilterDomain.Graphics; }
    }

    public bool IsFilled
    {
        get { return false; }
    }
}
