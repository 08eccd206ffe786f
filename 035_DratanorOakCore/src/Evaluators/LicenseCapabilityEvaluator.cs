/*
 * Publishes whether the application state manager grants one fixed license capability. State
 * changes trigger a fresh capability check, and an initial check runs at subscription.
 */
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class LicenseCapabilityEvaluator : ICommandEvaluator
{
    private readonly IApplicationStateManager       _applicationStateManager;
    private readonly LicenseCapability _licenseCapability;

    public LicenseCapabilityEvaluator(
        IApplicationStateManager       applicationStateManager,
        LicenseCapability licenseCapability
    ) => (_applicationStateManager, _licenseCapability) = (applicationStateManager, licenseCapability);

    /// <summary>
    /// The first DistinctUntilChanged drops state changes that leave the capability unchanged.
    /// Publish().RefCount() lets subscribers of the same returned observable share one upstream
    /// subscription. After StartWith, the capability is read again so a subscriber gets the current
    /// answer at once.
    /// </summary>
    public IObservable<bool> CanExecute => _applicationStateManager.StateChanged
        .Select(_ => _applicationStateManager.HasLicenseCapability(_licenseCapability))
        .DistinctUntilChanged()
        .Publish()
        .RefCount()
        .Select(_ => Unit.Default)
        .StartWith([Unit.Default])
        .Select(_ => _applicationStateManager.HasLicenseCapability(_licenseCapability))
        .DistinctUntilChanged();

    public LicenseCapability Capability => _licenseCapability;
}
