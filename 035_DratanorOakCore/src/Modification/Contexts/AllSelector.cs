/*
 * Combines several node selectors so that a syntax node path is accepted only when every inner
 * selector accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AllSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector[] _selectors;

        /// <summary>
        /// Copies the sequence into an array once, so later changes to the source sequence do not
        /// change which selectors are checked.
        /// </summary>
        public static ISyntaxNodeSelector Create(IEnumerable<ISyntaxNodeSelector> selectors)
        {
            return new AllSelector(selectors.ToArray());
        }

        public static ISyntaxNodeSelector Create(params ISyntaxNodeSelector[] selectors)
        {
            return new AllSelector(selectors);
        }

        public AllSelector(params ISyntaxNodeSelector[] selectors)
        {
            // Passing null as the params array throws here, but an empty array is allowed.
            _selectors = selectors ?? throw new ArgumentNullException(nameof(selectors));
        }

        /// <summary>
        /// Checks selectors in array order and stops at the first rejection; an empty selector
        /// array accepts every path.
        /// </summary>
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            foreach (ISyntaxNodeSelector selector in _selectors)
            {
                if (!selector.Accepts(path, ambientContext, propertyResolver))
                    return false;
            }
            return true;
        }
    }
}
