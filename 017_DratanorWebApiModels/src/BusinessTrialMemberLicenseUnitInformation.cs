/*
 * Business trial unit as seen by a member: expiry, organization name and the admin's email string,
 * all read-only and compared field by field.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class BusinessTrialMemberLicenseUnitInformation : ILicenseUnitInformation
  {
    public BusinessTrialMemberLicenseUnitInformation(System.DateTime expires, string organizationName, string adminEmail)
    {
      this.Expires = expires;
      this.OrganizationName = organizationName;
      this.AdminEmail = adminEmail;
    }

    public string AdminEmail { get; }
    public System.DateTime Expires { get; }

    public string OrganizationName { get; }

    /// <summary>
    /// The type test comes first, so null or an instance of another license unit class is unequal.
    /// After that the three fields are compared, with == on strings comparing content.
    /// </summary>
    public override bool Equals(object? obj)
    {
      if (obj is not BusinessTrialMemberLicenseUnitInformation licenseUnitInformation)
      {
        return false;
      }
      return this.Expires == licenseUnitInformation.Expires &&
             this.OrganizationName == licenseUnitInformation.OrganizationName &&
             this.AdminEmail == licenseUnitInformation.AdminEmail;
    }

    public override int GetHashCode()
    {
      // Hashes the same three fields that Equals compares, so equal instances get equal hash
      // codes.
      var hashCode = -1525602664;
      hashCode = hashCode * -1521134295 + this.Expires.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.OrganizationName);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.AdminEmail);
      return hashCode;
    }
  }
}
