namespace Dratanor.Licensing
{
  /// <summary>
  /// Possible states of a license's operation (what the client sees).
  /// </summary>
  public enum LicenseState
  {
    /// <summary>
    /// Neither LicenseData nor LicenseIdentity gave the license away. This is the
    /// default enum value.
    /// </summary>
    Invalid,

    /// <summary>
    /// Signature matches, IDs match and can be trusted. Expiry date is not passed and 
    /// shouldn't matter (check this through a controlled clock source).
    /// </summary>
    Valid,

    /// <summary>
    /// Signature matches, IDs match and it can be trusted. Application should not
    /// be running at this point.
    /// </summary>
    Expired,

    /// <summary>
    /// Licensing has renewed the license. This means UI could suggest renewing, but
    /// doesn't have to block the application usage.
    /// </summary>
    PendingRenewal,

    /// <summary>
    /// Licensing data doesn't match: either a bad actor (computer clock faster than server's?),
    /// or a last ditch effort at shutting down abuse.
    /// </summary>
    Suspended
  }
}
