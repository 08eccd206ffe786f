/*
 * Marks metric event objects by a Schema string, with converters for both JSON libraries attached.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.Metrics
{
    [JsonConverter(typeof(Converters.Newtonsoft.SoftwareMetricEventConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(Converters.SoftwareMetricEventConverter))]
    public interface ISoftwareMetricEvent
    {
        public string Schema { get; }
    }
}
