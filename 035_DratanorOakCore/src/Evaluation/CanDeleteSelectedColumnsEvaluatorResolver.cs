/*
 * Maps a set of evaluator attributes to the single injected evaluator for deleting selected
 * columns. It does so only when a CanDeleteSelectedColumnsAttribute is among them; otherwise it
 * returns null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanDeleteSelectedColumnsEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanDeleteSelectedColumnsEvaluator _canDeleteSelectedColumnsEvaluator;

        public CanDeleteSelectedColumnsEvaluatorResolver(ICanDeleteSelectedColumnsEvaluator canDeleteSelectedColumnsEvaluator)
        {
            _canDeleteSelectedColumnsEvaluator = canDeleteSelectedColumnsEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canDeleteSelectedColumnsAttributes = attributes.OfType<CanDeleteSelectedColumnsAttribute>();
            // Any stops at the first match, so duplicate attributes still yield one result, the
            // same stored instance on each call.
            if (!canDeleteSelectedColumnsAttributes.Any())
                return null;

            return _canDeleteSelectedColumnsEvaluator;
        }
    }
}
