/*
 * Accepts a node when its direct parent satisfies the wrapped selector, testing only one level up.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ChildOfSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;

        public ChildOfSelector(ISyntaxNodeSelector innerSelector)
        {
            _innerSelector = innerSelector ?? throw new System.ArgumentNullException(nameof(innerSelector));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // A root path has no parent and is rejected without consulting the inner selector.
            return path.Parent.HasValue && _innerSelector.Accepts(path.Parent.Value, ambientContext, propertyResolver);
        }
    }
}
