/*
 * Annotates a filled shape node in the graphics domain, keeping only the producer, which the
 * constructor requires to be non-null.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ShapeSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		public bool IsFilled { get; } = true;

		public ShapeSyntaxAnnotation(ISyntaxNodeProducer producer)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		}

		public FilterDomain Domain => FilterDomain.Graphics;
		public ISyntaxNodeProducer Producer { get; }
	}
}
