using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.Ai
{
    /// <summary>
    /// A request to generate a slide; SlideGenerationRequestConverter writes it by its "format".
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(SlideGenerationRequestConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(SlideGenerationRequestConverter))]
    public interface ISlideGenerationRequest
    {
    }

    /// <summary>
    /// A slide generation request whose answer is a TResponse.
    /// </summary>
    public interface ISlideGenerationRequest<TResponse> : ISlideGenerationRequest
        where TResponse : ISlideGenerationResponse
    {
    }
}
