using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.UserGuide
{
    /// <summary>
    /// What a user guide item shows.
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(UserGuideContentConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideContentConverter))]
    public interface IContent
    {
    }
}
