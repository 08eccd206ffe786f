/*
 * Marks a syntax node as a label drawn on graphics; it holds only its producer and sits in the
 * Text domain.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GraphicsLabelAnnotation : ISyntaxNodeAnnotation, ILabelAnnotation
{
	public GraphicsLabelAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer;
	}

	public FilterDomain Domain => FilterDomain.Text;
	public bool IsFilled => false;
	public ISyntaxNodeProducer Producer { get; }
}
