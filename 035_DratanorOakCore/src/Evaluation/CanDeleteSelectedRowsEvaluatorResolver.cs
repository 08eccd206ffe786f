/*
 * Returns the injected rows-deletion evaluator when the given attributes include a
 * CanDeleteSelectedRowsAttribute, and null when none do.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanDeleteSelectedRowsEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanDeleteSelectedRowsEvaluator _canDeleteSelectedRowsEvaluator;

        public CanDeleteSelectedRowsEvaluatorResolver(ICanDeleteSelectedRowsEvaluator canDeleteSelectedRowsEvaluator)
        {
            _canDeleteSelectedRowsEvaluator = canDeleteSelectedRowsEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            // OfType filters by type, and a null attributes sequence makes it throw
            // ArgumentNullException rather than return null.
            var canDeleteSelectedRowsAttributes = attributes.OfType<CanDeleteSelectedRowsAttribute>();
            if (!canDeleteSelectedRowsAttributes.Any())
                return null;

            return _canDeleteSelectedRowsEvaluator;
        }
    }
}
