/*
 * Reads account and license details out of an ApplicationState. Each helper first matches the
 * license state against the concrete LicenseState type, so any other license state yields null or
 * false.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public static class ApplicationStateExtensions
{
    public static string? GetEmailAddress(this ApplicationState applicationState)
    {
        return applicationState.LicenseState is LicenseState licenseState ? licenseState.Account.Email : null;
    }

    public static string GetFingerprint(this ApplicationState applicationState)
    {
        return applicationState.Fingerprint;
    }

    public static string? GetName(this ApplicationState applicationState)
    {
        return applicationState.LicenseState is LicenseState licenseState ? licenseState.Account.Name : null;
    }

    public static bool HasLicenseCapability(this ApplicationState applicationState, LicenseCapability capability)
    {
        return applicationState.LicenseState is LicenseState licenseState
               && HasLicenseCapability(licenseState.LicenseUnitState, capability);
    }

    /// <summary>
    /// Relies on GetValidatedCapabilities, which reports no flags unless the unit is Valid. By
    /// Enum.HasFlag, a capability whose value is zero always returns true.
    /// </summary>
    public static bool HasLicenseCapability(this ILicenseUnitState licenseUnitState, LicenseCapability capability)
    {
        var validatedCapabilities = licenseUnitState.GetValidatedCapabilities();

        return validatedCapabilities.HasFlag(capability);
    }

    /// <summary>
    /// True whenever the unit is a LicenseUnitState, whatever its ValidationState, so an Expired
    /// unit still counts; NoLicenseUnitState and FetchingLicenseUnitState give false.
    /// </summary>
    public static bool HasValidLicense(this ApplicationState applicationState)
    {
        return applicationState.LicenseState is LicenseState { LicenseUnitState: LicenseUnitState };
    }
}
