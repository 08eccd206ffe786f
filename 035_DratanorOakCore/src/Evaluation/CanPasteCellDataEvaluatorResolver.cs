/*
 * Selects the cell-data paste evaluator for a command when its attributes include a
 * CanPasteCellDataAttribute, and returns null otherwise.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanPasteCellDataEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanPasteCellDataEvaluator _canPasteCellDataEvaluator;

        public CanPasteCellDataEvaluatorResolver(ICanPasteCellDataEvaluator canPasteCellDataEvaluator)
        {
            _canPasteCellDataEvaluator = canPasteCellDataEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canPasteCellDataAttributes = attributes.OfType<CanPasteCellDataAttribute>();
            // Only presence matters: one matching attribute or several give the same stored
            // evaluator, and other attribute types are ignored.
            if (!canPasteCellDataAttributes.Any())
                return null;

            return _canPasteCellDataEvaluator;
        }
    }
}
