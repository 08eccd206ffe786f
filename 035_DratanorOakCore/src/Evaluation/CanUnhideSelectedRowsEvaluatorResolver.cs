/*
 * Returns the stored ICanUnhideSelectedRowsEvaluator when a CanUnhideSelectedRowsAttribute is in
 * the attribute set, and null when it is absent or the set is empty.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanUnhideSelectedRowsEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanUnhideSelectedRowsEvaluator _canUnhideSelectedRowsEvaluator;

        public CanUnhideSelectedRowsEvaluatorResolver(ICanUnhideSelectedRowsEvaluator canUnhideSelectedRowsEvaluator)
        {
            _canUnhideSelectedRowsEvaluator = canUnhideSelectedRowsEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            // OfType skips every attribute of another type, so unrelated attributes alongside the
            // match do not change the outcome.
            var canUnhideSelectedRowsAttributes = attributes.OfType<CanUnhideSelectedRowsAttribute>();
            if (!canUnhideSelectedRowsAttributes.Any())
                return null;

            return _canUnhideSelectedRowsEvaluator;
        }
    }
}
