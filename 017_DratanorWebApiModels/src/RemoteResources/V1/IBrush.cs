using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// How a vector unit is filled.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(BrushConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(BrushConverter))]
    public interface IBrush
    {
    }
}
