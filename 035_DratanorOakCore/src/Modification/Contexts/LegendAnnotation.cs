/*
 * Marks the legend node of a chart by its producer alone, with no filter domain and IsFilled
 * always false.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
}
