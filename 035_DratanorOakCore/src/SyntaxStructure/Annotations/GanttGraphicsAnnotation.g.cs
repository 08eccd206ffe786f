#nullable enable
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record GanttGraphicsAnnotation(
    ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
    public FilterDomain Domain
    {
        get { return FilterDomain.None; }
    }

    public bool IsFilled
    {
        get { return true; }
    }
}
