#nullable enable
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record GanttSwimlaneAnnotation(
    ISyntaxNodeProducer Producer,
    GanttSwimlaneKey SwimlaneKey) : ISyntaxNodeAnnotation
{
    public FilterDomain Domain
    {
        get { return FilterDomain.None; }
    }

    public bool IsFilled
    {
        get { return false; }
    }
}
