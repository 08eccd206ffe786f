/*
 * License unit with no data: every instance equals every other one, and all of them share one hash
 * code.
 */
namespace Dratanor.WebApi.Models
{
  public class UnknownLicenseUnitInformation : ILicenseUnitInformation
  {
    public UnknownLicenseUnitInformation()
    {
    }

    public override bool Equals(object obj)
    {
      return obj is UnknownLicenseUnitInformation;
    }

    public override int GetHashCode()
    {
      return -1521134295;
    }
  }
}
