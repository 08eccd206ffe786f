/*
 * Returns the stored ICanPasteModifiersEvaluator if a CanPasteModifiersAttribute appears in the
 * supplied attributes, and null if it does not.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanPasteModifiersEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanPasteModifiersEvaluator _canPasteModifiersEvaluator;

        public CanPasteModifiersEvaluatorResolver(ICanPasteModifiersEvaluator canPasteModifiersEvaluator)
        {
            _canPasteModifiersEvaluator = canPasteModifiersEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            // The query is lazy, so Any enumerates the source only until the first
            // CanPasteModifiersAttribute is found and later attributes are not visited.
            var canPasteModifiersAttributes = attributes.OfType<CanPasteModifiersAttribute>();
            if (!canPasteModifiersAttributes.Any())
                return null;

            return _canPasteModifiersEvaluator;
        }
    }
}
