/*
 * Marks a syntax node as the filled graphics of an auxiliary element. It reports no filter domain,
 * and the constructor throws on a null producer.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AuxiliaryFillGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public AuxiliaryFillGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    public FilterDomain Domain => FilterDomain.None;

    public bool IsFilled => true;

    public ISyntaxNodeProducer Producer { get; }
}
