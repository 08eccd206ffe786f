/*
 * Returns the stored ISelectedValueAxisCanResetScaleEvaluator if the attributes include a
 * SelectedValueAxisCanResetScaleAttribute, and null otherwise.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class SelectedValueAxisCanResetScaleEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ISelectedValueAxisCanResetScaleEvaluator _selectedValueAxisCanResetScaleEvaluator;

        public SelectedValueAxisCanResetScaleEvaluatorResolver(ISelectedValueAxisCanResetScaleEvaluator selectedValueAxisCanResetScaleEvaluator)
        {
            _selectedValueAxisCanResetScaleEvaluator = selectedValueAxisCanResetScaleEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var selectedValueAxisCanResetScaleAttributes = attributes.OfType<SelectedValueAxisCanResetScaleAttribute>();
            // Any returns as soon as one matching attribute is seen, and every matching call gets
            // the same instance back. An empty sequence, or one with only unrelated attributes,
            // yields null.
            if (!selectedValueAxisCanResetScaleAttributes.Any())
                return null;

            return _selectedValueAxisCanResetScaleEvaluator;
        }
    }
}
