/*
 * Marks a text-domain node by its required producer only, with IsFilled always false; the whole
 * class carries Obsolete, so any reference to it is reported as a warning at build time.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	[Obsolete("Should not be necessary if we fix the text handling")]
	public sealed class TextCombinationSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		public TextCombinationSyntaxAnnotation(ISyntaxNodeProducer producer)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		}

		public FilterDomain Domain => FilterDomain.Text;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
