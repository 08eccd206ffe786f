/*
 * Marks a syntax node as unfilled auxiliary marker graphics with no filter domain. The constructor
 * throws on a null producer.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AuxiliaryMarkerGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public AuxiliaryMarkerGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    public FilterDomain Domain => FilterDomain.None;

    public bool IsFilled => false;

    public ISyntaxNodeProducer Producer { get; }
}
