/*
 * Annotation that ties a node to the producer that created it (a null producer throws); it always
 * reports IsFilled as true and belongs to no filter domain.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class RadarFillGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public bool IsFilled { get; } = true;

    public RadarFillGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    public Filtering.FilterDomain Domain => Filtering.FilterDomain.None;

    public ISyntaxNodeProducer Producer { get; }
}
