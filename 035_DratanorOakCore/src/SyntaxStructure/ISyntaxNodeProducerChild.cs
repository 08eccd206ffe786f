/*
 * Links an object back to its parent node producer.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;
public interface ISyntaxNodeProducerChild
{
    ISyntaxNodeProducer Parent { get; }
}
