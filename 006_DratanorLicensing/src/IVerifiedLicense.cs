using System;

namespace Dratanor.Licensing
{
  /// <summary>
  /// Represents a license that has been validated and confirmed to be legit.
  /// </summary>
  public interface IVerifiedLicense
  {
    /// <summary>
    /// Unlike LicenseData, the times here are DateTime values. ValidUntil is compared against
    /// DateTime.UtcNow, so converted epoch seconds should stay UTC.
    /// </summary>
    string LicenseId { get; }

    /// <summary>
    /// If the renew period has expired, licensing is still valid, but the check
    /// should be occurring in the background.
    /// </summary>
    DateTime RenewBefore { get; }

    /// <summary>
    /// Current state of the license.
    /// </summary>
    LicenseState State { get; }

    /// <summary>
    /// Applications MAY still run after license has expired. The time after
    /// the application should be working at the latest, and renewal should've 
    /// been complete.
    /// </summary>
    DateTime ValidUntil { get; }
  }
}
