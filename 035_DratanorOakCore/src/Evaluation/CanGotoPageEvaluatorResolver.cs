/*
 * If any attribute passed in is a CanGotoPageAttribute, the stored ICanGotoPageEvaluator is
 * returned, else null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class CanGotoPageEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ICanGotoPageEvaluator _canGotoPageEvaluator;

        public CanGotoPageEvaluatorResolver(ICanGotoPageEvaluator canGotoPageEvaluator)
        {
            _canGotoPageEvaluator = canGotoPageEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var canGotoPageAttributes = attributes.OfType<CanGotoPageAttribute>();
            // An empty sequence also yields null; only the attributes' types are checked, never
            // their contents.
            if (!canGotoPageAttributes.Any())
                return null;

            return _canGotoPageEvaluator;
        }
    }
}
