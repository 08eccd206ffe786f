using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.Ai
{
    /// <summary>
    /// The answer to a slide generation request, told apart by its "format".
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(SlideGenerationResponseConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(SlideGenerationResponseConverter))]
    public interface ISlideGenerationResponse
    {
    }
}
