/*
 * Unfilled text-domain label annotation that pairs a syntax-node producer with a cell structure
 * key. Neither argument is null-checked.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class CellLabelAnnotation : ILabelAnnotation
{
    public CellLabelAnnotation(ISyntaxNodeProducer producer, CellStructureKey structureKey)
    {
        Producer = producer;
        StructureKey = structureKey;
    }

    public FilterDomain Domain => FilterDomain.Text;

    public bool IsFilled => false;

    public ISyntaxNodeProducer Producer { get; }

    public CellStructureKey StructureKey { get; }
}
