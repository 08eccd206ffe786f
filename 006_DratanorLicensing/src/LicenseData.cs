using System;

namespace Dratanor.Licensing
{
  /// <summary>
  /// Represents a license document that is sent to the client.
  /// </summary>
  public sealed class LicenseData
  {
    /// <param name="licenseId">UUID to validate against.</param>
    /// <param name="validUntil">In UNIX epoch seconds.</param>
    /// <param name="renewBefore">In UNIX epoch seconds.</param>
    /// <param name="suspended">Is license suspended.</param>
    /// <param name="signature">Signature of all properties in base64url format excluding 'Identity'.</param>
    public LicenseData(string licenseId,
                       long validUntil,
                       long renewBefore,
                       string signature,
                       bool suspended)
    {
      // Null id or signature throws, but empty strings pass.
      LicenseId = licenseId ?? throw new ArgumentNullException(nameof(licenseId));
      // Both times are kept as raw epoch seconds, with no range check and no check that
      // RenewBefore comes before ValidUntil. For example, 86400 is one day after 1970-01-01 UTC.
      ValidUntil = validUntil;
      RenewBefore = renewBefore;
      Signature = signature ?? throw new ArgumentNullException(nameof(signature));
      Suspended = suspended;
    }

    /// <summary>
    /// UUID to validate against.
    /// </summary>
    public string LicenseId { get; }

    /// <summary>
    /// In UNIX epoch seconds.
    /// </summary>
    public long RenewBefore { get; }

    /// <summary>
    /// Identity is left out of the signature, so it must be checked separately.
    /// </summary>
    public string Signature { get; }

    /// <summary>
    /// Is this license enabled or not?
    /// </summary>
    public bool Suspended { get; }

    /// <summary>
    /// In UNIX epoch seconds.
    /// </summary>
    public long ValidUntil { get; }
  }
}
