/*
 * Annotates an underlined header node whose domain combines the graphics and text flags, and
 * reports itself as filled.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class HeaderUnderlinedGraphicsSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		/// <summary>
		/// Initialized to true; the constructor does not change it.
		/// </summary>
		public bool IsFilled { get; } = true;

		public HeaderUnderlinedGraphicsSyntaxAnnotation(ISyntaxNodeProducer producer)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		}

		public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;
		public ISyntaxNodeProducer Producer { get; }
	}
}
