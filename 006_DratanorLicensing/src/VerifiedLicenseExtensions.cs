/*
 * Formats a verified license's expiry for display, either as whole days remaining against the UTC
 * clock or as a short date.
 */
using System;

namespace Dratanor.Licensing
{
  public static class VerifiedLicenseExtensions
  {
    public static string GetTimeLeftString(this IVerifiedLicense license)
    {
      var delta = license.ValidUntil - DateTime.UtcNow;

      if (delta.Ticks < 0)
        return "expired";

      // Days truncates, so 1 day 20 hours shows "1 days left".
      return delta.Days + " days left";
    }

    public static string GetValidUntilString(this IVerifiedLicense license)
    {
      return license.ValidUntil.ToShortDateString();
    }
  }
}
