/*
 * Maps a HasActivePageAttribute to the injected IHasActivePageEvaluator: if the attributes contain
 * one, that evaluator is returned, otherwise null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class HasActivePageEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly IHasActivePageEvaluator _hasActivePageEvaluator;

        public HasActivePageEvaluatorResolver(IHasActivePageEvaluator hasActivePageEvaluator)
        {
            _hasActivePageEvaluator = hasActivePageEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var hasActivePageAttributes = attributes.OfType<HasActivePageAttribute>();
            // Other attribute types are filtered out first, and both an empty sequence and a
            // non-matching one end here with null.
            if (!hasActivePageAttributes.Any())
                return null;

            return _hasActivePageEvaluator;
        }
    }
}
