#nullable enable
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record GanttActivityAnnotation(
    ISyntaxNodeProducer Producer,
    StructureDimensionKey ActivityKey,
    int Indentation) : ISyntaxNodeAnnotation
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
