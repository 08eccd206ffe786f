/*
 * Returns the injected ICanResetSortedSelectedChartEvaluator when the attributes contain a
 * CanResetSortedSelectedChartAttribute, and null otherwise.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanResetSortedSelectedChartEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanResetSortedSelectedChartEvaluator _canResetSortedSelectedChartEvaluator;

        public CanResetSortedSelectedChartEvaluatorResolver(ICanResetSortedSelectedChartEvaluator canSortSelectedChartByCategoryEvaluator)
        {
            _canResetSortedSelectedChartEvaluator = canSortSelectedChartByCategoryEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            // FirstOrDefault yields null both for an empty sequence and for one without a matching
            // attribute, so the null check covers both cases. The attribute found is tested only
            // for existence and is not read.
            var canSortSelectedChartByCategory = attributes.OfType<CanResetSortedSelectedChartAttribute>().FirstOrDefault();
            if (canSortSelectedChartByCategory == null)
                return null;

            return _canResetSortedSelectedChartEvaluator;
        }
    }
}
