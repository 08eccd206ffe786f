/*
 * Graphics annotation for a legend series marker; it is filled, and a non-null producer is its
 * only data.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class LegendSeriesMarkerAnnotation : ISyntaxNodeAnnotation
{
	public bool IsFilled { get; } = true;

	public LegendSeriesMarkerAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	public FilterDomain Domain => FilterDomain.Graphics;

	public ISyntaxNodeProducer Producer { get; }
}
