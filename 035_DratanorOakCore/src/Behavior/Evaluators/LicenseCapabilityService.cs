/*
 * Answers license questions from the application state manager. HasLicenseCapability maps each
 * state change to whether the capability is present, so subscribers get a new answer whenever the
 * state changes. IsLightLicense reads the answer once, at the moment it is called.
 */
using System.Reactive.Linq;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.Behavior.Evaluators;

public sealed class LicenseCapabilityService(IApplicationStateManager applicationStateManager)
{
    private readonly IApplicationStateManager _stateManager = applicationStateManager;

    public IObservable<bool> HasLicenseCapability(LicenseCapability licenseCapability)
    {
        return _stateManager.StateChanged.Select(x => x.HasLicenseCapability(licenseCapability));
    }
   
    public bool IsLightLicense()
    {
        return _stateManager.IsLightLicense();
    }
}
