/*
 * Combines node selectors so that a path is accepted as soon as any inner selector accepts it.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AnySelector : ISyntaxNodeSelector
    {
        private readonly ImmutableArray<ISyntaxNodeSelector> _selectors;

        public static AnySelector Create(System.Collections.Generic.IEnumerable<ISyntaxNodeSelector> selectors)
        {
            return new AnySelector(selectors.ToImmutableArray());
        }

        public static AnySelector Create(params ISyntaxNodeSelector[] selectors)
        {
            return new AnySelector(selectors.ToImmutableArray());
        }

        /// <summary>
        /// The constructor is private, so instances come only from the two Create methods, which
        /// copy the input into an immutable array.
        /// </summary>
        private AnySelector(ImmutableArray<ISyntaxNodeSelector> selectors)
        {
            _selectors = selectors;
        }

        /// <summary>
        /// Checks selectors in order and stops at the first acceptance; an empty selector set
        /// rejects every path.
        /// </summary>
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            foreach (ISyntaxNodeSelector selector in _selectors)
            {
                if (selector.Accepts(path, ambientContext, propertyResolver))
                    return true;
            }
            return false;
        }
    }
}
