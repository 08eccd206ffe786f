/*
 * Tests a node by pretending it has an extra child: the stored fake node is appended to the path
 * and the child selector judges that extended path, optionally after a parent selector has
 * screened the original node.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class FakeChildSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _childSelector;
        private readonly SyntaxNode _fakeChild;
        private readonly ISyntaxNodeSelector _parentSelector;

        public FakeChildSelector(SyntaxNode fakeChild, ISyntaxNodeSelector childSelector, ISyntaxNodeSelector parentSelector = null)
        {
            _fakeChild = fakeChild;
            _childSelector = childSelector ?? throw new System.ArgumentNullException(nameof(childSelector));
            // A null parent selector skips the screening step.
            _parentSelector = parentSelector;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // if we are testing the parent of all our children, filter them out here so we don't do unnecessary checks.
            if (_parentSelector != null)
            {
                if (!_parentSelector.Accepts(path, ambientContext, propertyResolver))
                    return false;
            }

            // The child selector then sees the fake child as the current node, with the tested
            // node as its parent.
            path = path.Append(_fakeChild);

            return _childSelector.Accepts(path, ambientContext, propertyResolver);
        }
    }
}
