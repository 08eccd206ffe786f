using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core;

/// <summary>
/// Extension methods named for a license manager that only forward to the application state held by
/// the manager.
/// </summary>
public static class ApplicationStateManagerExtensions
{
    /// <summary>
    /// Gets the system's email address.
    /// </summary>
    public static string GetEmailAddress(this IApplicationStateManager licenseManager)
    {
        // Reads from the current State on every call, so a changed state is seen on the next call
        // without caching.
        return licenseManager.State.GetEmailAddress();
    }

    /// <summary>
    /// Gets the system's fingerprint.
    /// </summary>
    public static string GetFingerprint(this IApplicationStateManager licenseManager)
    {
        return licenseManager.State.GetFingerprint();
    }

    /// <summary>
    /// Gets the system's name.
    /// </summary>
    public static string GetName(this IApplicationStateManager licenseManager)
    {
        return licenseManager.State.GetName();
    }

    /// <summary>
    /// Gets the current application version.
    /// </summary>
    /// <param name="licenseManager">Provides the license manager object.</param>
    /// <returns>Specifies the corresponding application version.</returns>
    public static AppVersion GetVersion(this IApplicationStateManager licenseManager)
    {
        // Returns the current version only; the Version object on the state may carry more than
        // this.
        return licenseManager.State.Version.Current;
    }

    /// <summary>
    /// Checks whether the license contains the specified capability.
    /// </summary>
    public static bool HasLicenseCapability(this IApplicationStateManager licenseManager, LicenseCapability capability)
    {
        return licenseManager.State.HasLicenseCapability(capability);
    }

    /// <summary>
    /// Checks whether the user has a valid license.
    /// </summary>
    public static bool HasValidLicense(this IApplicationStateManager licenseManager)
    {
        return licenseManager.State.HasValidLicense();
    }

    /// <summary>
    /// A light license is detected purely by the runtime type of the license unit information, not
    /// by a capability.
    /// </summary>
    public static bool IsLightLicense(this IApplicationStateManager applicationState)
    {
        return IsLightLicense(applicationState.State.LicenseState);
    }

    public static bool IsLightLicense(this StateMachine.Models.ILicenseState licenseState)
    {
        // Matches only when the state is a LicenseState whose unit state is a LicenseUnitState
        // carrying BusinessLightLicenseUnitInformation; any other implementation of ILicenseState
        // yields false.
        return licenseState is StateMachine.Models.LicenseState { LicenseUnitState: StateMachine.Models.LicenseUnitState { Information: BusinessLightLicenseUnitInformation } };
    }
}
