/*
 * Always-filled Graphics-domain annotation whose only data is its producer, which must not be
 * null.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ChevronSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		public bool IsFilled { get; } = true;

		public ChevronSyntaxAnnotation(ISyntaxNodeProducer producer)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		}

		public FilterDomain Domain => FilterDomain.Graphics;

		public ISyntaxNodeProducer Producer { get; }
	}
}
