/*
 * Inverts the wrapped selector, accepting exactly the nodes it rejects and passing the path,
 * ambient context and resolver through unchanged.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class NotSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _selector;

        public NotSelector(ISyntaxNodeSelector selector)
        {
            // A null selector is refused here, so Accepts never has to check for one.
            _selector = selector ?? throw new ArgumentNullException(nameof(selector));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return !_selector.Accepts(path, ambientContext, propertyResolver);
        }
    }
}
