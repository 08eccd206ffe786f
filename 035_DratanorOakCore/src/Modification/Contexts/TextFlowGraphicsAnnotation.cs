/*
 * Marks a graphics-domain syntax node inside a text flow and records the producer that created it;
 * IsFilled is initialized to true.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextFlowGraphicsAnnotation : ISyntaxNodeAnnotation
    {
        public bool IsFilled { get; } = true;

        public TextFlowGraphicsAnnotation(ISyntaxNodeProducer producer)
        {
            Producer = producer;
        }

        public FilterDomain Domain => FilterDomain.Graphics;
        public ISyntaxNodeProducer Producer { get; }
    }
}
