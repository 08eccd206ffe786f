/*
 * Hands back the one ICanHideSelectedGanttColumnEvaluator it was constructed with whenever the
 * attribute list holds a CanHideSelectedGanttColumnAttribute. Any other mix of attributes,
 * including an empty one, resolves to null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanHideSelectedGanttColumnEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanHideSelectedGanttColumnEvaluator _canHideSelectedGanttColumnEvaluator;

        public CanHideSelectedGanttColumnEvaluatorResolver(ICanHideSelectedGanttColumnEvaluator canHideSelectedGanttColumnEvaluator)
        {
            // The field is readonly, so every successful Resolve returns this same instance.
            _canHideSelectedGanttColumnEvaluator = canHideSelectedGanttColumnEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canHideSelectedGanttColumnAttributes = attributes.OfType<CanHideSelectedGanttColumnAttribute>();
            if (!canHideSelectedGanttColumnAttributes.Any())
                return null;

            return _canHideSelectedGanttColumnEvaluator;
        }
    }
}
