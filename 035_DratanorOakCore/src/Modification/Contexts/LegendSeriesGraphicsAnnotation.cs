/*
 * Annotates the filled graphics part of a legend entry, holding only its required producer;
 * IsFilled starts true and Domain is graphics.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
}
