/*
 * Immutable annotation pairing a node producer with adorned-control settings, both required (null
 * throws ArgumentNullException). Its Domain is None, so it lies in no filter domain.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class AdornerSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		public AdornerSyntaxAnnotation(ISyntaxNodeProducer producer, AdornedControlSettings settings)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			Settings = settings ?? throw new ArgumentNullException(nameof(settings));
		}

		public FilterDomain Domain => FilterDomain.None;

		/// <summary>
		/// Never assigned, so this is always false.
		/// </summary>
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
		public AdornedControlSettings Settings { get; }
	}
}
