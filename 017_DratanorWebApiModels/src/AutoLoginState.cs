/*
 * Two-valued login state with fixed numbers 0 and 1, with converters attached for both JSON
 * libraries.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models
{
    [JsonConverter(typeof(Converters.Newtonsoft.AutoLoginStateConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(Converters.AutoLoginStateConverter))]
    public enum AutoLoginState
    {
        NotValidated = 0,
        Validated = 1,
    }
}
