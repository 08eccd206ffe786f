/*
 * Personal free license unit: an expiry date and a license id, with value equality over both.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class PersonalFreeLicenseUnitInformation : ILicenseUnitInformation
  {
    public PersonalFreeLicenseUnitInformation(System.DateTime expires, string licenseId)
    {
      this.Expires = expires;
      this.LicenseId = licenseId;
    }

    public System.DateTime Expires { get; }

    public string LicenseId { get; }

    public override bool Equals(object? obj)
    {
      return obj is PersonalFreeLicenseUnitInformation licenseUnitInformation &&
             this.Expires == licenseUnitInformation.Expires &&
             this.LicenseId == licenseUnitInformation.LicenseId;
    }

    public override int GetHashCode()
    {
      // Seed and multiplier follow the same folding pattern as the other license unit classes. A
      // null license id hashes as 0 through EqualityComparer.Default, while Equals treats two null
      // ids as equal.
      var hashCode = -861163548;
      hashCode = hashCode * -1521134295 + this.Expires.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.LicenseId);
      return hashCode;
    }
  }
}
