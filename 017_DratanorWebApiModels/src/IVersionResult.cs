using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models
{
  /// <summary>
  /// Answer of a version check: up to date, or an update is available.
  /// </summary>
  [global::Newtonsoft.Json.JsonConverter(typeof(VersionResultConverterNS))]
  [System.Text.Json.Serialization.JsonConverter(typeof(VersionResultConverter))]
  public interface IVersionResult
  {
  }
}
