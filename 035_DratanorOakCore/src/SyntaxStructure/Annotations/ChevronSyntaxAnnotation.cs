/*
 * Selectable graphics-domain annotation for a chevron shape. It carries only its producer, which
 * must not be null, and always reports itself filled.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ChevronSyntaxAnnotation : IGraphicsSyntaxAnnotation, ISelectableAnnotation
{
    public ChevronSyntaxAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    public bool IsFilled { get; } = true;

    public FilterDomain Domain => FilterDomain.Graphics;

    public ISyntaxNodeProducer Producer { get; }
}
