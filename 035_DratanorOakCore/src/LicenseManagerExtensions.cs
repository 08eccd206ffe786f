using Dratanor.Foundation;
using Dratanor.Oak.Core.Licensing.Models;

namespace Dratanor.Oak.Core;

/// <summary>
/// Reads the user's e-mail address and the machine's fingerprint from the state the licence
/// manager holds, as ApplicationStateManagerExtensions does for the application state manager.
/// </summary>
public static class LicenseManagerExtensions
{
    /// <summary>
    /// The e-mail address of the user a loaded licence state holds; empty before a licence is
    /// loaded or while no user is signed in.
    /// </summary>
    public static Maybe<string> GetEmailAddress(this ILicenseManager licenseManager)
    {
        return licenseManager.State is LicenseState { User.HasValue: true } state
            ? state.User.Value.Email
            : Maybe<string>.Empty;
    }

    /// <summary>
    /// The fingerprint of the licence state, or of the machine while nothing is loaded yet.
    /// </summary>
    public static Maybe<string> GetFingerprint(this ILicenseManager licenseManager)
    {
        return licenseManager.State switch
        {
            LicenseState state => state.Fingerprint,
            UnloadedLicenseState state => state.Fingerprint,
            _ => Maybe<string>.Empty,
        };
    }
}
