/*
 * Minimal license unit carrying only whether the user can start a trial. Two instances are equal
 * exactly when that flag matches, so there are just two distinct values and two hash codes.
 */
namespace Dratanor.WebApi.Models
{
  public class PersonalToolsLicenseUnitInformation : ILicenseUnitInformation
  {
    public PersonalToolsLicenseUnitInformation(bool canUserStartTrial)
    {
      this.CanUserStartTrial = canUserStartTrial;
    }

    public bool CanUserStartTrial { get; }

    public override bool Equals(object? obj)
    {
      return obj is PersonalToolsLicenseUnitInformation licenseUnitInformation &&
             this.CanUserStartTrial == licenseUnitInformation.CanUserStartTrial;
    }

    public override int GetHashCode()
    {
      var hashCode = 893092;
      hashCode = hashCode * -1521134295 + this.CanUserStartTrial.GetHashCode();
      return hashCode;
    }
  }
}
