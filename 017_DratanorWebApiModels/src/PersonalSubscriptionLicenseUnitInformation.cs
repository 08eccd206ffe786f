/*
 * Personal subscription unit holding license id, paid-until date and subscription status. All
 * three are read-only after construction, and all three take part in Equals and GetHashCode.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class PersonalSubscriptionLicenseUnitInformation : ILicenseUnitInformation
  {
    public PersonalSubscriptionLicenseUnitInformation(string licenseId, System.DateTime paidUntil, SubscriptionStatus status)
    {
      this.LicenseId = licenseId;
      this.PaidUntil = paidUntil;
      this.Status = status;
    }

    public string LicenseId { get; }
    public System.DateTime PaidUntil { get; }
    public SubscriptionStatus Status { get; }

    public override bool Equals(object? obj)
    {
      // The pattern test rejects null and every other type, including the business subscription
      // class, which carries the same fields plus admin and organization.
      return obj is PersonalSubscriptionLicenseUnitInformation licenseUnitInformation &&
             this.LicenseId == licenseUnitInformation.LicenseId &&
             this.PaidUntil == licenseUnitInformation.PaidUntil &&
             this.Status == licenseUnitInformation.Status;
    }

    public override int GetHashCode()
    {
      var hashCode = 1993539361;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.LicenseId);
      hashCode = hashCode * -1521134295 + this.PaidUntil.GetHashCode();
      hashCode = hashCode * -1521134295 + this.Status.GetHashCode();
      return hashCode;
    }
  }
}
