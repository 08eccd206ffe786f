/*
 * Picks the concrete remote resource class by the "schema" URN inside the JSON object and hands
 * the whole object, schema included, to the VectorImage or MediaContent conversion. Writing
 * serializes those two classes through JObject.FromObject and stamps any other resource with an
 * "unknown" schema.
 */
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="IRemoteResource"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class RemoteResourceConverterNS : JsonConverter<IRemoteResource>
    {
        /// <inheritdoc/>
        public override IRemoteResource ReadJson(JsonReader reader, Type objectType, IRemoteResource existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            var schema = json.Value<string>("schema");

            // Any schema not listed, including a missing one, becomes UnknownRemoteResource
            // instead of an error, and the "unknown" URN written below lands here too.
            return schema switch
            {
                "urn:schemas-grunt:remoteresources.vectorimage.v1" => json.ToObject<VectorImage>(),
                "urn:schemas-grunt:remoteresources.mediacontent.v1" => json.ToObject<MediaContent>(),
                _ => new UnknownRemoteResource()
            };
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, IRemoteResource value, JsonSerializer serializer)
        {
            // A null value matches no type pattern and is written with the unknown schema.
            switch (value)
            {
                case VectorImage v:
                    JObject.FromObject(v).WriteTo(writer);
                    break;

                case MediaContent v:
                    JObject.FromObject(v).WriteTo(writer);
                    break;

                default:
                    new JObject { { "schema", "urn:schemas-grunt:remoteresources.unknown" } }.WriteTo(writer);
                    break;
            }
        }
    }
}
