/*
 * Holds the license details of a business free unit (admin flag, expiry, license id and
 * organization name) as a value object. Equality and the hash code both cover all four properties,
 * so two instances built from the same data compare equal and hash alike.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class BusinessFreeLicenseUnitInformation : ILicenseUnitInformation
  {
    public BusinessFreeLicenseUnitInformation(bool admin, System.DateTime expires, string licenseId, string organizationName)
    {
      this.Admin = admin;
      this.Expires = expires;
      this.LicenseId = licenseId;
      this.OrganizationName = organizationName;
    }

    public bool Admin { get; }
    public System.DateTime Expires { get; }

    /// <summary>
    /// Unlike the other properties it has a setter. Because Equals and GetHashCode read it,
    /// changing it after the instance is stored in a hashed collection changes that instance's hash
    /// code.
    /// </summary>
    public string LicenseId { get; set; }

    public string OrganizationName { get; }

    public override bool Equals(object? obj)
    {
      return obj is BusinessFreeLicenseUnitInformation licenseUnitInformation &&
             this.Admin == licenseUnitInformation.Admin &&
             this.Expires == licenseUnitInformation.Expires &&
             this.LicenseId == licenseUnitInformation.LicenseId &&
             this.OrganizationName == licenseUnitInformation.OrganizationName;
    }

    public override int GetHashCode()
    {
      var hashCode = -1195233655;
      hashCode = hashCode * -1521134295 + this.Admin.GetHashCode();
      hashCode = hashCode * -1521134295 + this.Expires.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.LicenseId);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.OrganizationName);
      return hashCode;
    }
  }
}
