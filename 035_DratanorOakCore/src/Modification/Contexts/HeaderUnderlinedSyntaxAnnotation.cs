/*
 * Annotates an underlined header node in the graphics domain only, keeping just its required
 * producer; IsFilled stays false, in contrast to the graphics-and-text variant.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
}
