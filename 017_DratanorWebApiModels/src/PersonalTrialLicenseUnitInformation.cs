/*
 * Trial license unit that records only an expiry time. Two units are equal when their Expires
 * values have the same ticks, regardless of DateTimeKind.
 */
using System;

namespace Dratanor.WebApi.Models
{
  public class PersonalTrialLicenseUnitInformation : ILicenseUnitInformation
  {
    public PersonalTrialLicenseUnitInformation(DateTime expires)
    {
      Expires = expires;
    }

    public DateTime Expires { get; }

    public override bool Equals(object obj)
    {
      return obj is PersonalTrialLicenseUnitInformation information &&
             Expires == information.Expires;
    }

    public override int GetHashCode()
    {
      return -1316064869 + Expires.GetHashCode();
    }
  }
}
