/*
 * Marks remote resources by a Schema string and a resource type, with converters for both JSON
 * libraries attached. The internal Schemas class holds this namespace's schema URN constants.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.RemoteResources
{
    [JsonConverter(typeof(Converters.Newtonsoft.RemoteResourceConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(RemoteResourceConverter))]
    public interface IRemoteResource
    {
        string Schema { get; }
        Primitives.RemoteResourceType ResourceType { get; }
    }

    internal static class Schemas
    {
        internal const string c_schemaUnknown = "urn:schemas-grunt:remoteresources.unknown";
        internal const string c_schemaMediaContentV1 = "urn:schemas-grunt:remoteresources.mediacontent.v1";
        internal const string c_schemaVectorImageV1 = "urn:schemas-grunt:remoteresources.vectorimage.v1";
    }
}
