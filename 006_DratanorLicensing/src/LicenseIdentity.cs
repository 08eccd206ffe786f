using System;

namespace Dratanor.Licensing
{
  /// <summary>
  /// A signed licensing identidy for a certain customer/license owner.
  /// </summary>
  public sealed class LicenseIdentity
  {
    /// <param name="email">Customer's email to request licensing etc.</param>
    /// <param name="fingerprint">Fingerprint of the target machine.</param>
    /// <param name="name">Customer's fullname for displaying inside application.</param>
    public LicenseIdentity(string email,
                           string fingerprint,
                           string name)
    {
      // Null for any of the three throws, but empty strings are accepted.
      Email = email ?? throw new ArgumentNullException(nameof(email));
      // The fingerprint ties this identity to one machine, so the same customer on another machine
      // needs another identity.
      Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
      Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public string Email { get; }

    public string Fingerprint { get; }

    public string Name { get; }
  }
}
