using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models
{
  /// <summary>
  /// The kind of licence unit a user holds; LicenseUnitInformationConverter picks the class from
  /// the "type" tag.
  /// </summary>
  [global::Newtonsoft.Json.JsonConverter(typeof(LicenseUnitInformationConverterNS))]
  [System.Text.Json.Serialization.JsonConverter(typeof(LicenseUnitInformationConverter))]
  public interface ILicenseUnitInformation
  {
  }
}
