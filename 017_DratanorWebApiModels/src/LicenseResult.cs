/*
 * Immutable license response holding capabilities, a renew-before value, a signature and a unit
 * typed only by the ILicenseUnitInformation interface. Each JSON library serializes it through the
 * converter class named in its attribute rather than by default property mapping. Equality and
 * hashing cover all four members.
 */
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Dratanor.WebApi.Models.Converters;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  [global::Newtonsoft.Json.JsonConverter(typeof(LicenseResultConverterNS))]
  [System.Text.Json.Serialization.JsonConverter(typeof(LicenseResultConverter))]
  public class LicenseResult
  {
    public LicenseResult(LicenseCapability capabilities, long renewBefore, string signature, ILicenseUnitInformation unit)
    {
      Capabilities = capabilities;
      RenewBefore = renewBefore;
      Signature = signature;
      Unit = unit;
    }

    public LicenseCapability Capabilities { get; }

    public long RenewBefore { get; }

    public string Signature { get; }

    public ILicenseUnitInformation Unit { get; }

    public override bool Equals(object obj)
    {
      // EqualityComparer handles a null Unit and otherwise defers to the unit's own Equals
      // override. Each unit type checks for its own type, so a personal-trial unit and an unknown
      // unit never match.
      return obj is LicenseResult result &&
             Capabilities == result.Capabilities &&
             RenewBefore == result.RenewBefore &&
             Signature == result.Signature &&
             EqualityComparer<ILicenseUnitInformation>.Default.Equals(Unit, result.Unit);
    }

    public override int GetHashCode()
    {
      int hashCode = -1141399338;
      hashCode = hashCode * -1521134295 + Capabilities.GetHashCode();
      hashCode = hashCode * -1521134295 + RenewBefore.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Signature);
      hashCode = hashCode * -1521134295 + EqualityComparer<ILicenseUnitInformation>.Default.GetHashCode(Unit);
      return hashCode;
    }
  }
}
