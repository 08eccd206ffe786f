/*
 * Matches a node when its producer, or any producer reached by following child-to-parent links,
 * equals the given producer.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects syntax nodes that are produced by a child of the specific <see cref="ContextOwner"/>.
/// </summary>
public sealed class ProducedBySelector :
    ISyntaxNodeSelector
{
    public ProducedBySelector(
        ISyntaxNodeProducer contextOwner
        )
    {
        ContextOwner = contextOwner;
    }

    public ISyntaxNodeProducer ContextOwner { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var current = path.Current.Annotation.Producer;

        // A grandchild of the owner matches on the third comparison. The walk stops with false at
        // the first producer that is not a child.
        while(true)
        {
            // Equals is used, so the producer's own equality decides rather than reference
            // identity.
            if(current.Equals(ContextOwner))
            {
                return true;
            }
            else if(current is ISyntaxNodeProducerChild child)
            {
                current = child.Parent;
            }
            else
            {
                break;
            }
        }

        return false;
    }
}
