using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Hands out the evaluators that tell whether the current license has a certain capability.
    /// </summary>
    public interface ILicenseCapabilityEvaluatorFactory : IDisposable
    {
        /// <summary>
        /// Returns the evaluator for the given capability.
        /// </summary>
        ILicenseCapabilityEvaluator Create(LicenseCapability capability);
    }
}
