/*
 * Returns the injected IChartObjectSelectionCanResetAllSeriesEvaluator when the attributes include
 * a CanResetAllSeriesAttribute, and null otherwise. The attribute type tested is
 * CanResetAllSeriesAttribute, not a type named after the resolver.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class ChartObjectSelectionCanResetAllSeriesEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly IChartObjectSelectionCanResetAllSeriesEvaluator _chartObjectSelectionCanResetAllSeriesEvaluator;

        public ChartObjectSelectionCanResetAllSeriesEvaluatorResolver(IChartObjectSelectionCanResetAllSeriesEvaluator chartObjectSelectionCanResetAllSeriesEvaluator)
        {
            _chartObjectSelectionCanResetAllSeriesEvaluator = chartObjectSelectionCanResetAllSeriesEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canResetAllSeriesAttributes = attributes.OfType<CanResetAllSeriesAttribute>();
            // One or many matching attributes give the same single stored evaluator. The
            // attributes are only checked for presence and are never read.
            if (!canResetAllSeriesAttributes.Any())
                return null;

            return _chartObjectSelectionCanResetAllSeriesEvaluator;
        }

    }
}
