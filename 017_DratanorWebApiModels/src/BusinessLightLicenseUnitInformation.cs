/*
 * Immutable license-unit details for an organization: admin flag, license id, name, paid-until
 * date and subscription status. Equality covers all five fields, so instances compare and hash by
 * content.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public sealed class BusinessLightLicenseUnitInformation : ILicenseUnitInformation
  {
    public BusinessLightLicenseUnitInformation(bool admin, string licenseId, string organizationName, DateTime paidUntil, SubscriptionStatus status)
    {
      Admin = admin;
      LicenseId = licenseId;
      OrganizationName = organizationName;
      PaidUntil = paidUntil;
      Status = status;
    }

    public bool Admin { get; }

    public string LicenseId { get; }

    public string OrganizationName { get; }

    public DateTime PaidUntil { get; }

    public SubscriptionStatus Status { get; }

    /// <summary>
    /// DateTime equality compares ticks only, so two PaidUntil values with the same instant but a
    /// different Kind still count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is BusinessLightLicenseUnitInformation information &&
             Admin == information.Admin &&
             LicenseId == information.LicenseId &&
             OrganizationName == information.OrganizationName &&
             PaidUntil == information.PaidUntil &&
             Status == information.Status;
    }

    public override int GetHashCode()
    {
      // Each field is folded in as hash * -1521134295 + fieldHash. A null LicenseId or
      // OrganizationName contributes 0 through EqualityComparer, which matches Equals treating two
      // nulls as equal.
      int hashCode = 1023456789;
      hashCode = hashCode * -1521134295 + Admin.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(LicenseId);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(OrganizationName);
      hashCode = hashCode * -1521134295 + PaidUntil.GetHashCode();
      hashCode = hashCode * -1521134295 + Status.GetHashCode();
      return hashCode;
    }
  }
}
