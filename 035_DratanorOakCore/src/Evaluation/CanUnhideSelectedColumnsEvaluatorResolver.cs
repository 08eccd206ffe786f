/*
 * Looks for a CanUnhideSelectedColumnsAttribute among the given attributes. If it finds one, it
 * returns the column-unhide evaluator supplied through the constructor; without one it returns
 * null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanUnhideSelectedColumnsEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanUnhideSelectedColumnsEvaluator _canUnhideSelectedColumnsEvaluator;

        public CanUnhideSelectedColumnsEvaluatorResolver(ICanUnhideSelectedColumnsEvaluator canUnhideSelectedColumnsEvaluator)
        {
            _canUnhideSelectedColumnsEvaluator = canUnhideSelectedColumnsEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canUnhideSelectedColumnsAttributes = attributes.OfType<CanUnhideSelectedColumnsAttribute>();
            // Any short-circuits at the first match, and neither the attribute's values nor its
            // position in the sequence affects the result.
            if (!canUnhideSelectedColumnsAttributes.Any())
                return null;

            return _canUnhideSelectedColumnsEvaluator;
        }
    }
}
