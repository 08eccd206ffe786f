/*
 * Returns the injected ISelectedCategoryAxisCanResetEvaluator when a
 * SelectedCategoryAxisCanResetAttribute is among the attributes, else null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class SelectedCategoryAxisCanResetEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ISelectedCategoryAxisCanResetEvaluator _selectedCategoryAxisCanResetEvaluator;

        public SelectedCategoryAxisCanResetEvaluatorResolver(ISelectedCategoryAxisCanResetEvaluator selectedCategoryAxisCanResetEvaluator)
        {
            _selectedCategoryAxisCanResetEvaluator = selectedCategoryAxisCanResetEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var selectedCategoryAxisCanResetAttributes = attributes.OfType<SelectedCategoryAxisCanResetAttribute>();
            // The same evaluator instance is returned every time a match is found. Duplicate or
            // unrelated attributes leave the result unchanged, and an empty sequence returns null.
            if (!selectedCategoryAxisCanResetAttributes.Any())
                return null;

            return _selectedCategoryAxisCanResetEvaluator;
        }
    }
}
