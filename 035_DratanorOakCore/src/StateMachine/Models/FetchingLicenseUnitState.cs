/*
 * License unit that wraps the previous unit and forwards capability checks to it, so the earlier
 * capabilities still apply while this unit is in place.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public class FetchingLicenseUnitState : ILicenseUnitState
{
    public FetchingLicenseUnitState(ILicenseUnitState fromState)
    {
        FromState = fromState;
    }

    public ILicenseUnitState FromState { get; }

    public LicenseCapability GetValidatedCapabilities()
    {
        return FromState.GetValidatedCapabilities();
    }
}
