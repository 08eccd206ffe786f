/*
 * Pairs a CanSortSelectedRowAttribute with the injected row-sorting evaluator. When the attribute
 * is present, that evaluator is returned; otherwise the result is null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanSortSelectedRowEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanSortSelectedRowEvaluator _canSortSelectedRowEvaluator;

        public CanSortSelectedRowEvaluatorResolver(ICanSortSelectedRowEvaluator canSortSelectedRowEvaluator)
        {
            _canSortSelectedRowEvaluator = canSortSelectedRowEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canSortSelectedRowAttributes = attributes.OfType<CanSortSelectedRowAttribute>();
            // No new evaluator is created here. All matching calls share the stored instance, and
            // an empty attribute list returns null.
            if (!canSortSelectedRowAttributes.Any())
                return null;

            return _canSortSelectedRowEvaluator;
        }

    }
}
