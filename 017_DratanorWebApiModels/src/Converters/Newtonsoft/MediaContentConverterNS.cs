/*
 * Reads and writes a media content resource as a JSON object holding a schema URN, the resource
 * type and media type as integers, and the raw bytes as Base64. Writing always stamps the schema
 * string that RemoteResourceConverterNS dispatches on.
 */
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="MediaContent"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class MediaContentConverterNS : JsonConverter<MediaContent>
    {
        /// <inheritdoc/>
        public override MediaContent ReadJson(JsonReader reader, Type objectType, MediaContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);

            // Schema has already been checked by RemoteResourceConverterNS

            var resourceType = (RemoteResourceType)json.Value<int>("resourceType");
            var mediaType = (MediaType)json.Value<int>("mediaType");
            // Convert.FromBase64String throws on text that is not valid Base64, so a corrupt
            // payload fails the read instead of yielding partial bytes. For example, "AQID"
            // decodes to the three bytes 1, 2, 3.
            var mediaBytes = Convert.FromBase64String(json.Value<string>("mediaBytes"));

            return new MediaContent(resourceType, mediaType, mediaBytes);
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, MediaContent value, JsonSerializer serializer)
        {
            new JObject {
                { "schema", "urn:schemas-grunt:remoteresources.mediacontent.v1" },
                { "resourceType", JToken.FromObject(value.ResourceType) },
                { "mediaType", JToken.FromObject(value.Type) },
                { "mediaBytes", Convert.ToBase64String(value.Bytes) }
            }.WriteTo(writer);
        }
    }
}
