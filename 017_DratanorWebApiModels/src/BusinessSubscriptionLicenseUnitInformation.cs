/*
 * Value object for a business subscription unit: the constructor stores admin flag, license id,
 * organization name, paid-until date and subscription status. Equals and GetHashCode both use all
 * five, so equal instances always get equal hash codes.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class BusinessSubscriptionLicenseUnitInformation : ILicenseUnitInformation
  {
    public BusinessSubscriptionLicenseUnitInformation(bool admin, string licenseId, string organizationName, System.DateTime paidUntil, SubscriptionStatus status)
    {
      this.Admin = admin;
      this.LicenseId = licenseId;
      this.OrganizationName = organizationName;
      this.PaidUntil = paidUntil;
      this.Status = status;
    }

    public bool Admin { get; }
    public string LicenseId { get; }
    public string OrganizationName { get; }
    public System.DateTime PaidUntil { get; }
    public SubscriptionStatus Status { get; }

    public override bool Equals(object? obj)
    {
      return obj is BusinessSubscriptionLicenseUnitInformation licenseUnitInformation &&
             this.Admin == licenseUnitInformation.Admin &&
             this.LicenseId == licenseUnitInformation.LicenseId &&
             this.OrganizationName == licenseUnitInformation.OrganizationName &&
             this.PaidUntil == licenseUnitInformation.PaidUntil &&
             this.Status == licenseUnitInformation.Status;
    }

    public override int GetHashCode()
    {
      // Each field is folded in by multiplying the running value by -1521134295 and adding the
      // field's hash, so the order of fields matters. The string hashes go through
      // EqualityComparer.Default, which yields 0 for a null license id or organization name
      // instead of throwing.
      var hashCode = 1994135486;
      hashCode = hashCode * -1521134295 + this.Admin.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.LicenseId);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.OrganizationName);
      hashCode = hashCode * -1521134295 + this.PaidUntil.GetHashCode();
      hashCode = hashCode * -1521134295 + this.Status.GetHashCode();
      return hashCode;
    }
  }
}
