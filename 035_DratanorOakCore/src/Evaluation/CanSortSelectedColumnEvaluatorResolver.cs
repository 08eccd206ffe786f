/*
 * Returns the single ICanSortSelectedColumnEvaluator given at construction if any
 * CanSortSelectedColumnAttribute is among the attributes; otherwise it returns null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanSortSelectedColumnEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanSortSelectedColumnEvaluator _canSortSelectedColumnEvaluator;

        public CanSortSelectedColumnEvaluatorResolver(ICanSortSelectedColumnEvaluator canSortSelectedColumnEvaluator)
        {
            _canSortSelectedColumnEvaluator = canSortSelectedColumnEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canSortSelectedColumnAttributes = attributes.OfType<CanSortSelectedColumnAttribute>();
            // Several matching attributes do not produce several evaluators. The check is a
            // yes-or-no test, and the same instance comes back each time.
            if (!canSortSelectedColumnAttributes.Any())
                return null;

            return _canSortSelectedColumnEvaluator;
        }
    }
}
