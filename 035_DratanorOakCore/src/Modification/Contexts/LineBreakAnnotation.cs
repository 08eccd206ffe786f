/*
 * Marks a line break in text with its producer; the producer is not null-checked and IsFilled is
 * always false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class LineBreakAnnotation : ISyntaxNodeAnnotation
	{
		public LineBreakAnnotation(ISyntaxNodeProducer producer)
		{
			Producer = producer;
		}

		public FilterDomain Domain => FilterDomain.Text;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
