/*
 * Carries a syntax-node producer and adorned-control settings as an annotation, and throws
 * ArgumentNullException at construction if either is null. It reports no filter domain, and
 * because IsFilled is never assigned it always reads false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class AdornerSyntaxAnnotation : ISyntaxNodeAnnotation
{
	public AdornerSyntaxAnnotation(ISyntaxNodeProducer producer, AdornedControlSettings settings)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		Settings = settings ?? throw new ArgumentNullException(nameof(settings));
	}

	public FilterDomain Domain => FilterDomain.None;

	public bool IsFilled { get; } // NOTE: This node annotation makes no contribution to filling.

	public ISyntaxNodeProducer Producer { get; }

	public AdornedControlSettings Settings { get; }
}
