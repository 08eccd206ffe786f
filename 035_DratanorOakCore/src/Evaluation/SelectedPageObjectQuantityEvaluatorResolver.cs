/*
 * Creates a quantity-based selection evaluator from the first
 * RequiredSelectedPageObjectQuantityAttribute in the attributes. It passes that attribute's
 * Quantifier and Value to the injected factory, and returns null when no such attribute is
 * present. Unlike the presence-only resolvers, the result here depends on the attribute's data.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class SelectedPageObjectQuantityEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ISelectedPageObjectQuantityEvaluatorFactory _selectedPageObjectQuantityEvaluatorFactory;

        public SelectedPageObjectQuantityEvaluatorResolver(ISelectedPageObjectQuantityEvaluatorFactory selectedPageObjectQuantityEvaluatorFactory)
        {
            _selectedPageObjectQuantityEvaluatorFactory = selectedPageObjectQuantityEvaluatorFactory;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var requiredSelectedPageObjectQuantityAttributes = attributes.OfType<RequiredSelectedPageObjectQuantityAttribute>();
            // Only the first matching attribute is used, so if two attributes carry different
            // Quantifier and Value pairs, the later pair never reaches the factory.
            var requiredSelectedPageObjectQuantityAttribute = requiredSelectedPageObjectQuantityAttributes.FirstOrDefault();
            if (requiredSelectedPageObjectQuantityAttribute is null)
                return null;

            return _selectedPageObjectQuantityEvaluatorFactory.Create(requiredSelectedPageObjectQuantityAttribute.Quantifier, requiredSelectedPageObjectQuantityAttribute.Value);
        }
    }
}
