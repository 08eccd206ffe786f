/*
 * Matches one particular node by comparing its annotation to the stored node's annotation with ==,
 * not the node objects themselves; a null node is refused at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ExactNodeSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNode _node;

        public ExactNodeSelector(ISyntaxNode node)
        {
            _node = node ?? throw new System.ArgumentNullException(nameof(node));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation == _node.Annotation;
        }
    }
}
