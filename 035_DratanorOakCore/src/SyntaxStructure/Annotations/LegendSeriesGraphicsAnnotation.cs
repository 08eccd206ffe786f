/*
 * Graphics annotation for the drawn part of a legend series entry; it is filled, and its producer
 * must be non-null.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class LegendSeriesGraphicsAnnotation : ISyntaxNodeAnnotation
{
	public bool IsFilled { get; } = true;

	public LegendSeriesGraphicsAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	public FilterDomain Domain => FilterDomain.Graphics;

	public ISyntaxNodeProducer Producer { get; }
}
