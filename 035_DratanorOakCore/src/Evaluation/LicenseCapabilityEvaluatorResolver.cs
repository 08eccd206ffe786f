/*
 * Builds a license-capability evaluator from the first RequiredLicenseCapabilityAttribute in the
 * attributes. It passes that attribute's Capability to the injected factory and returns the
 * factory's result. Without such an attribute it returns null, and the factory is not called.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class LicenseCapabilityEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ILicenseCapabilityEvaluatorFactory _licenseCapabilityEvaluatorFactory;

        public LicenseCapabilityEvaluatorResolver(ILicenseCapabilityEvaluatorFactory licenseCapabilityEvaluatorFactory)
        {
            _licenseCapabilityEvaluatorFactory = licenseCapabilityEvaluatorFactory;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var requiredLicenseCapabilityAttributes = attributes.OfType<RequiredLicenseCapabilityAttribute>();
            // Only the first matching attribute counts, so any later
            // RequiredLicenseCapabilityAttribute and its Capability are ignored.
            var requiredLicenseCapabilityAttribute = requiredLicenseCapabilityAttributes.FirstOrDefault();
            if (requiredLicenseCapabilityAttribute is null)
                return null;

            return _licenseCapabilityEvaluatorFactory.Create(requiredLicenseCapabilityAttribute.Capability);
        }
    }
}
