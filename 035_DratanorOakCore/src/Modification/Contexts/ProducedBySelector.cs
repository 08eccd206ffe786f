/*
 * Matches a node whose producer is the given owner or has it as an ancestor. The search climbs
 * producer parents through ISyntaxNodeProducerChild until it finds a match or reaches a producer
 * without a parent.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ProducedBySelector : ISyntaxNodeSelector
    {
        #region Constructors

        public ProducedBySelector(ISyntaxNodeProducer contextOwner)
        {
            ContextOwner = contextOwner;
        }

        #endregion Constructors

        #region Properties

        public ISyntaxNodeProducer ContextOwner { get; }

        #endregion Properties

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var current = path.Current.Annotation.Producer;

            while (true)
            {
                // Equals is called on each producer in the chain, so every producer along the way
                // must be non-null, and an overridden Equals decides the match.
                if (current.Equals(ContextOwner))
                {
                    return true;
                }

                // Example: a node produced by C, whose parent is B, whose parent is the owner A,
                // checks C, then B, then A and returns true. If B has no parent, the loop breaks
                // and the result is false.
                if (current is ISyntaxNodeProducerChild producerWithParent)
                {
                    current = producerWithParent.Parent;
                }
                else
                {
                    break;
                }
            }

            return false;
        }

        #endregion ISyntaxNodeSelector
    }
}
