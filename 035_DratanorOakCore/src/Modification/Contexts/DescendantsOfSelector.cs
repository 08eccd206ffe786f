/*
 * Accepts a node when it or any of its ancestors satisfies the wrapped selector, walking up one
 * parent at a time.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class DescendantsOfSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;

        public DescendantsOfSelector(ISyntaxNodeSelector innerSelector)
        {
            _innerSelector = innerSelector ?? throw new System.ArgumentNullException(nameof(innerSelector));
        }

        public ISyntaxNodeSelector InnerSelector => _innerSelector;

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // The node itself is tested first, so a matching node counts as its own descendant
            // here.
            if (_innerSelector.Accepts(path, ambientContext, propertyResolver))
                return true;

            // Recursion stops at the root, which has no parent.
            return path.Parent.HasValue && Accepts(path.Parent.Value, ambientContext, propertyResolver);
        }
    }
}
