/*
 * Style preferences expose a name and a type string, with converters for both JSON libraries
 * attached to the interface.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.StylePreferences
{
    [JsonConverter(typeof(Converters.Newtonsoft.StylePreferenceConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(StylePreferenceConverter))]
    public interface IStylePreference
    {
        string Name { get; }
        string Type { get; }
    }
}
