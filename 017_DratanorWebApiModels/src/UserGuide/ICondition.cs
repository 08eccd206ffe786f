using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.UserGuide
{
    /// <summary>
    /// A condition a user guide item must meet to be shown.
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(UserGuideConditionConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideConditionConverter))]
    public interface ICondition
    {
    }
}
