/*
 * Marks the legend node itself; it carries only its producer, takes part in no filter domain and
 * is unfilled.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class LegendAnnotation : ISyntaxNodeAnnotation
{
	public LegendAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	public FilterDomain Domain => FilterDomain.None;
	public bool IsFilled { get; }

	public ISyntaxNodeProducer Producer { get; }
}
