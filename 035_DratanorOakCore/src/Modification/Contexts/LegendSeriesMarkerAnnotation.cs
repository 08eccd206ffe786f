/*
 * Annotates the filled marker drawn in a legend entry, in the graphics domain, keeping only the
 * producer, which must not be null.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
}
