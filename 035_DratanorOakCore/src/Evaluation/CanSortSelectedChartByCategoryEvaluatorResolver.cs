/*
 * A CanSortSelectedChartByCategoryAttribute among the attributes yields the stored evaluator, and
 * its absence yields null. The attribute's own values are not read.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanSortSelectedChartByCategoryEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanSortSelectedChartByCategoryEvaluator _canSortSelectedChartByCategoryEvaluator;

        public CanSortSelectedChartByCategoryEvaluatorResolver(ICanSortSelectedChartByCategoryEvaluator canSortSelectedChartByCategoryEvaluator)
        {
            _canSortSelectedChartByCategoryEvaluator = canSortSelectedChartByCategoryEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            // Matching is by runtime type through OfType, so an instance of a class derived from
            // CanSortSelectedChartByCategoryAttribute also counts.
            var canSortSelectedChartByCategoryAttributes = attributes.OfType<CanSortSelectedChartByCategoryAttribute>();
            if (!canSortSelectedChartByCategoryAttributes.Any())
                return null;

            return _canSortSelectedChartByCategoryEvaluator;
        }
    }
}
