/*
 * Reads and writes a single fetched remote resource together with its identifier and friendly
 * name, delegating the nested "resource" object to whatever conversion handles IRemoteResource.
 */
using Dratanor.WebApi.Models.RemoteResources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="RemoteResourceResult"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class RemoteResourceResultConverterNS : JsonConverter<RemoteResourceResult>
    {
        /// <inheritdoc/>
        public override RemoteResourceResult ReadJson(JsonReader reader, Type objectType, RemoteResourceResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            var identifier = jsonObject.Value<string>("identifier");
            var friendlyName = jsonObject.Value<string>("friendlyName");
            // An interface cannot be created directly, so this relies on a converter for
            // IRemoteResource, such as RemoteResourceConverterNS, being reachable from the default
            // serializer that ToObject uses.
            var resource = jsonObject.GetValue("resource").ToObject<IRemoteResource>();

            return new RemoteResourceResult(identifier, friendlyName, resource);
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, RemoteResourceResult value, JsonSerializer serializer)
        {
            // The nested resource is written through JToken.FromObject with default settings,
            // matching the ToObject call in ReadJson.
            new JObject {
                { "resource", JToken.FromObject(value.RemoteResource) },
                { "identifier", value.Identifier },
                { "friendlyName", value.FriendlyName }
            }.WriteTo(writer);
        }
    }
}
