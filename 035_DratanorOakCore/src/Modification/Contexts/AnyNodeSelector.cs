/*
 * Accepts a path only when its current node is one of a fixed, immutable list of nodes.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AnyNodeSelector : ISyntaxNodeSelector
    {
        private readonly ImmutableList<ISyntaxNode> _nodes;

        public AnyNodeSelector(ImmutableList<ISyntaxNode> nodes)
        {
            _nodes = nodes ?? throw new ArgumentNullException(nameof(nodes));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // List membership uses the node type's default equality, so the result depends on how
            // nodes define Equals.
            return _nodes.Contains(path.Current);
        }
    }
}
