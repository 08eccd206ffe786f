namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;

/// <summary>
/// Scoped wrapper around the global <see cref="IApplicationStateManager"/> that exposes
/// <see cref="IAiSeatCapabilityCheck.HasSeat"/>.
/// </summary>
[AutoRegister(LifestyleType.Scoped)]
public sealed class AiSeatCapabilityCheck : IAiSeatCapabilityCheck {
    IApplicationStateManager State;

    public AiSeatCapabilityCheck(IApplicationStateManager State) {
        this.State = State;
    }

    /// <summary>
    /// Depends only on the capability flag, independent of the business-tier check below.
    /// </summary>
    public bool HasSeat() {
        return State.State.HasLicenseCapability(LicenseCapability.AiSeat);
    }

    /// <summary>
    /// Walks <see cref="ApplicationState.LicenseState"/> through any transient
    /// <see cref="FetchingLicenseUnitState"/> wrapper layers until it reaches a settled
    /// <see cref="LicenseUnitState"/>, and returns <c>true</c> when that unit is <c>Valid</c> and
    /// its <see cref="ILicenseUnitInformation"/> is one of the eligible Business tier types
    /// (Free / Light / Subscription / TrialAdmin / TrialMember). All other units are not eligible.
    /// </summary>
    public bool HasEligibleBusinessLicense() {
        // Any other license state shape, including null, counts as not eligible.
        if (State.State.LicenseState is not LicenseState licenseState)
            return false;

        ILicenseUnitState? current = licenseState.LicenseUnitState;
        // A fetch in progress wraps the previous state, so eligibility keeps following the last
        // settled licence instead of dropping to false while a refresh runs.
        while (current is FetchingLicenseUnitState fetching)
            current = fetching.FromState;

        if (current is not LicenseUnitState unitState)
            return false;
        // Only Valid passes; expired, invalid or unvalidated units of an eligible tier still
        // return false.
        if (unitState.ValidationState != LicenseValidationState.Valid)
            return false;

        return unitState.Information is
            BusinessTrialMemberLicenseUnitInformation or
            BusinessTrialAdminLicenseUnitInformation or
            BusinessSubscriptionLicenseUnitInformation or
            BusinessLightLicenseUnitInformation or
            BusinessFreeLicenseUnitInformation;
    }
}
