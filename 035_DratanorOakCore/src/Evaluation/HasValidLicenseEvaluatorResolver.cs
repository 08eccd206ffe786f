/*
 * Returns the stored IHasValidLicenseEvaluator whenever a HasValidLicenseAttribute is present
 * among the attributes, and null if there is none.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class HasValidLicenseEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly IHasValidLicenseEvaluator _hasValidLicenseEvaluator;

        public HasValidLicenseEvaluatorResolver(IHasValidLicenseEvaluator hasValidLicenseEvaluator)
        {
            _hasValidLicenseEvaluator = hasValidLicenseEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var hasValidLicenseAttributes = attributes.OfType<HasValidLicenseAttribute>();
            // Presence alone decides the result. Unlike LicenseCapabilityEvaluatorResolver,
            // nothing is read from the attribute and no factory is involved.
            if (!hasValidLicenseAttributes.Any())
                return null;

            return _hasValidLicenseEvaluator;
        }
    }
}
