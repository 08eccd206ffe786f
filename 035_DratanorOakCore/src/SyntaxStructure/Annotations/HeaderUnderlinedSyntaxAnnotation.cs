/*
 * Header-underline annotation in the Graphics domain only; IsFilled is never assigned and stays
 * false, and the producer must not be null.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class HeaderUnderlinedSyntaxAnnotation : ISyntaxNodeAnnotation
{
	public HeaderUnderlinedSyntaxAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	public FilterDomain Domain => FilterDomain.Graphics;
	public bool IsFilled { get; }

	public ISyntaxNodeProducer Producer { get; }
}
