/*
 * Hands out one LicenseCapabilityEvaluator per license capability. The first request for a
 * capability builds its evaluator and stores it in an immutable dictionary, and later requests
 * return the stored instance.
 */
using System.Collections.Immutable;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class LicenseCapabilityEvaluatorFactory : ILicenseCapabilityEvaluatorFactory
{
    private readonly IApplicationStateManager _applicationStateManager;

    private ImmutableDictionary<LicenseCapability, ICommandEvaluator> _evaluators = [];

    public LicenseCapabilityEvaluatorFactory(
        IApplicationStateManager applicationStateManager
    ) => _applicationStateManager = applicationStateManager;

    private ICommandEvaluator CreateEvaluator(LicenseCapability licenseCapability)
    {
        // Calling Create twice with the same capability returns the instance cached by the first
        // call.
        if (_evaluators.TryGetValue(licenseCapability, out var result))
            return result;

        result = new LicenseCapabilityEvaluator(_applicationStateManager, licenseCapability);

        // Add returns a new dictionary, so the field must be reassigned for the cache to keep the
        // entry.
        _evaluators = _evaluators.Add(licenseCapability, result);

        return result;
    }

    public ICommandEvaluator Create(LicenseCapability licenseCapability)
        => CreateEvaluator(licenseCapability);
}
