using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.UserGuide
{
    /// <summary>
    /// What starts a user guide item.
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(UserGuideTriggerConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideTriggerConverter))]
    public interface ITrigger
    {
    }
}
