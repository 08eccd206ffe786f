/*
 * Marks metric objects by a Schema string used with converters for both JSON libraries, and keeps
 * the schema URN constants for this namespace.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.Metrics
{
    [JsonConverter(typeof(Converters.Newtonsoft.SoftwareMetricConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(Converters.SoftwareMetricConverter))]
    public interface ISoftwareMetric
    {
        public string Schema { get; }
    }
    
    /// <summary>
    /// Internal, so these constants are visible only inside this assembly; the namespace separates
    /// this class from another class with the same name.
    /// </summary>
    internal static class Schemas
    {
        internal const string c_schemaSoftwareMetricEventV1 = "urn:schemas-dratanor:metrics.softwaremetricevent.v1";
        internal const string c_schemaSoftwareMetricV1 = "urn:schemas-dratanor:metrics.softwaremetric.v1";
        internal const string c_schemaSoftwareMetricV2 = "urn:schemas-dratanor:metrics.softwaremetric.v2";
    }
}
